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
	/// Uses the module cached in Start, so this object must have been started before it is
	/// destroyed.
	/// </summary>
	private void OnDestroy()
	{
        if (minigameModule.CurrentMinigame != null)
        {
            minigameModule.CurrentMinigame.UnregisterRail(gameObject);
        }
    }
}
