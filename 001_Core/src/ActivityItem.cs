/*
 * Binds one activity button to a minigame config. Init stores the config, the background sprite,
 * the config's icon and a click callback, and OnActivityButtonClick later passes the stored config
 * back through that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ActivityItem : MonoBehaviour
{
    [SerializeField] private Image background;
    [SerializeField] private Image icon;

    private Action<MinigameConfig> onButtonClick;
    private MinigameConfig minigameConfig;

    public void Init(Sprite background, MinigameConfig config, Action<MinigameConfig> callback)
    {
        // With a null config nothing is assigned, so the item keeps its previous sprites and
        // callback.
        if (config == null)
        {
            return;
        }

        minigameConfig = config;
        this.background.sprite = background;
        icon.sprite = config.Icon;
        onButtonClick = callback;
    }

    public void OnActivityButtonClick()
    {
        if (onButtonClick == null)
        {
            return;
        }

        onButtonClick(minigameConfig);
    }
}
