/// <summary>
/// Launches and exits the minigames, and knows the one that is running.
/// </summary>
public interface IMinigameModule : IBaseModule
{
    MinigameType CurrentMinigameType { get; set; }
    /// <summary>
    /// Set by the minigame itself when its scene creates it.
    /// </summary>
    BaseMinigame CurrentMinigame { get; set; }
    MinigameConfig CurrentConfig { get; }
    MinigameType[] MinigameTypes { get; }

    void LaunchMinigame(MinigameConfig minigameConfig);
    void ExitMinigame();
}
