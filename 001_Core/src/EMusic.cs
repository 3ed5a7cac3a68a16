/// <summary>
/// Background music tracks.
/// </summary>
public enum EMusic
{
    /// <summary>The menu's music: the sound "Music", which the home screen plays too.</summary>
    GameMusic
}
