/// <summary>
/// Background music tracks; each name is the id of its sound.
/// </summary>
public enum EMusic
{
    GameMusic
}
