/*
 * Exposes two inspector-set keys as read-only properties: CheatPanelToggleKey, defaulting to C,
 * and CheatAltKey, defaulting to LeftAlt.
 */
using UnityEngine;


namespace Modules.Cheat
{
    public class CheatModuleConfig : ScriptableObject
    {
        [SerializeField] KeyCode cheatPanelToggleKey = KeyCode.C;
        [SerializeField] KeyCode cheatAltKey = KeyCode.LeftAlt;

        public KeyCode CheatPanelToggleKey => cheatPanelToggleKey;

        public KeyCode CheatAltKey => cheatAltKey;

    }
}
