/*
 * Asset holding the minigame types that MinigameModule walks at startup, plus an icon sprite.
 */
using UnityEngine;

public class MinigameModuleConfig : ScriptableObject
{
    [SerializeField]
    MinigameType[] minigameTypes;

    [SerializeField]
    Sprite icon;

    public MinigameType[] MinigameTypes
    {
        get
        {
            return minigameTypes;
        }
    }

    public Sprite Icon
    {
        get
        {
            return icon;
        }
    }
}
