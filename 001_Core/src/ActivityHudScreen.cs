/*
 * Screen view that hosts the HUD panel of the running minigame. Initialize_Internal records
 * analytics (the screen state plus the minigame type and config via ToString) and instantiates the
 * type's ActivityHudPrefab under activityHudPanelParent with unit scale and zero local position.
 * It then yields one frame. The back action, from either Back or the button, hides the
 * notification screen's connection button if that view exists and exits the minigame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.DataTypes;
using Core.Interface;
using Modules.UI;

public class ActivityHudScreen : View
{
    [SerializeField] private Transform activityHudPanelParent;

    private IMinigameModule minigameModule;
    private IUIModule uiModule;
    
    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);
        minigameModule = GameEngine.Module<IMinigameModule>();
        uiModule = GameEngine.Module<IUIModule>();

        var customData = new Dictionary<string, string>()
        {
            {"Type", minigameModule.CurrentMinigameType.ToString()},
            {"Name", minigameModule.CurrentConfig.ToString()}
        };
        
        AnalyticsManager.Instance.TrackCustom(AnalyticsScreenTag, customData);

        var go = GameObject.Instantiate(minigameModule.CurrentMinigameType.ActivityHudPrefab, activityHudPanelParent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        ActivityHudScreenViewInfo info = ViewInfo as ActivityHudScreenViewInfo;

        if (info != null)
        {
        }

        yield return null;
    }

    public override bool Back()
    {
        OnBackButtonClick();
        // Returning true reports the back press as handled.
        return true;
    }
    
    public void OnBackButtonClick()
    {
        NotificationScreen screen = uiModule.GetView<NotificationScreen>();

        if (screen != null)
        {
            screen.ShowConnectionButton(false);
        }
        
        minigameModule.ExitMinigame();
    }
}
