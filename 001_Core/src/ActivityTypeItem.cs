/*
 * Binds one minigame-type button. Init sets the icon and the callback and locks the button for
 * coming-soon types, and a click hands the stored type back to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ActivityTypeItem : MonoBehaviour
{
    [SerializeField] private Image background;
    [SerializeField] private GameObject comingSoon;
    [SerializeField] private ButtonDown button;

    private Action<MinigameType> onButtonClick;
    private MinigameType minigameType;

    public void Init(MinigameType type, Action<MinigameType> callback)
    {
        if (type == null)
        {
            return;
        }

        background.sprite = type.Icon;
        minigameType = type;
        onButtonClick = callback;
        // A coming-soon type gets a disabled button and a visible badge; any other type gets a
        // live button and a hidden badge.
        button.enabled = !type.ComingSoon;
        comingSoon.SetActive(type.ComingSoon);
    }

    public void OnActivityTypeButtonClick()
    {
        if (onButtonClick == null)
        {
            return;
        }
        
        // The callback gets the type given to the last Init that was passed a non-null type.
        onButtonClick(minigameType);
    }
}
