using Modules.Base;
using UnityEngine;

namespace Modules.Cheat
{
    /// <summary>
    /// Sits on the engine object and toggles the cheat panel when the toggle key is pressed while
    /// the alt key is held, both taken from the cheat module's config.
    /// </summary>
    public class CheatPannelToggleListener : MonoBehaviour
    {
        private CheatModuleConfig config;

        private void Start()
        {
            config = Resources.Load<CheatModuleConfig>(Resources.Load<GameConfig>("GameConfig").CheatModuleConfig);
        }

        private void Update()
        {
            if (config != null && Input.GetKey(config.CheatAltKey) && Input.GetKeyDown(config.CheatPanelToggleKey))
            {
                GameEngine.Module<ICheatModule>().ToggleCheatPanel();
            }
        }
    }
}
