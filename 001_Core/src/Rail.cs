using UnityEngine;

public class Rail : MonoBehaviour
{
    private IMinigameModule minigameModule;

	private void Start ()
	{
        minigameModule = GameEngine.Module<IMinigameModule>();
        if (minigameModule.CurrentMinigame != null)
        {
            minigameModule.CurrentMinigame.RegisterRail(gameObject);
        }
	}

	/// <summary>
	/// Uses the module cached in Start; a rail destroyed before it started was never registered.
	/// </summary>
	private void OnDestroy()
	{
        if (minigameModule != null && minigameModule.CurrentMinigame != null)
        {
            minigameModule.CurrentMinigame.UnregisterRail(gameObject);
        }
    }
}
