/// <summary>
/// Game-wide settings and the background music.
/// </summary>
public interface IGameModule : IBaseModule
{
    GameModuleConfig Config { get; }
    /// <summary>
    /// Whether a minigame may be started without a connected toy.
    /// </summary>
    bool AllowPlayWithoutToy { get; }
    /// <summary>
    /// Stops the music that is playing and starts the given one.
    /// </summary>
    void PlayMusic(EMusic music);
}
