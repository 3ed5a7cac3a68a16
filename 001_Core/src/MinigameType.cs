/*
 * Asset grouping minigame configs under one category, with its HUD prefab, sprites and a
 * coming-soon flag.
 */
using UnityEngine;

public class MinigameType : ScriptableObject
{
    [SerializeField]
    GameObject activityHudPrefab;

    [SerializeField]
    Sprite background;

    [SerializeField]
    Sprite iconBackground;

    [SerializeField]
    Sprite icon;

    /// <summary>
    /// MinigameModule.LaunchMinigame searches this array with Contains to find which type a
    /// launched config belongs to.
    /// </summary>
    [SerializeField]
    MinigameConfig[] minigameConfigs;

    [SerializeField]
    bool comingSoon;

    public Sprite Background
    {
        get
        {
            return background;
        }
    }

    public Sprite IconBackground
    {
        get
        {
            return iconBackground;
        }
    }

    public Sprite Icon
    {
        get
        {
            return icon;
        }
    }

    public GameObject ActivityHudPrefab
    {
        get
        {
            return activityHudPrefab;
        }
    }

    public MinigameConfig[] MinigameConfigs
    {
        get
        {
            return minigameConfigs;
        }
    }

    public bool ComingSoon
    {
        get
        {
            return comingSoon;
        }
    }
}
