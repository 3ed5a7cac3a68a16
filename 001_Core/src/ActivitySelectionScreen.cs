/*
 * Shows the activities of the current minigame type and launches the chosen one.
 * Initialize_Internal shows the notification screen's connection button, logs an analytics event
 * tagged with the type, and sets the background. It then builds one item per config that passes
 * the language filter, each wired to OnActivityClick. Back and activity clicks are ignored while
 * the UI module is transitioning. Both hide the connection button before navigating, either back
 * to ActivityTypeSelectionScreen or into the minigame.
 */
using System.Collections;
using System.Collections.Generic;

using Core;
using Core.DataTypes;
using Core.Interface;
using RSG;

using Modules.UI;

using UnityEngine;
using UnityEngine.UI;

public class ActivitySelectionScreen : View {
    [SerializeField]
    private GameObject contentParent;

    [SerializeField]
    private GameObject activityPrefab;

    [SerializeField]
    private Image background;

    private IMinigameModule minigameModule;
    private IUIModule uiModule;

    protected override IEnumerator Initialize_Internal()
    {
        // Rebuilds the list when the Chinese-content setting changes; the handler is removed in
        // OnDestroy_Internal so a destroyed view is not called.
        GameEngine.OnChangeChineseContent += PopulateActivities;

        minigameModule = GameEngine.Module<IMinigameModule>();
        uiModule = GameEngine.Module<IUIModule>();

        NotificationScreen noti = uiModule.GetView<NotificationScreen>();
        if (noti != null) {
            noti.ShowConnectionButton(true);
        }

        var eventData = new Dictionary<string, string>{ { "Type", minigameModule.CurrentMinigameType.ToString() } };
		AnalyticsManager.Instance.TrackCustom(AnalyticsScreenTag, eventData);
        
        background.sprite = minigameModule.CurrentMinigameType.Background;
        
        PopulateActivities();

        ActivitySelectionScreenViewInfo info = ViewInfo as ActivitySelectionScreenViewInfo;
        if(info != null) {
        }

        yield return null;
    }

    public override void OnRevealed() {
        base.OnRevealed();

        // When this screen is revealed again, the plain activity background is replaced by the
        // type-selection background on the Back layer.
        uiModule.CloseView(typeof(ActivitySelectionBackgroundScreen));
        uiModule.ShowView(typeof(ActivityTypeSelectionBackgroundScreen), EViewLayer.Back);
    }

    protected override void OnDestroy_Internal()
    {
        GameEngine.OnChangeChineseContent -= PopulateActivities;
        base.OnDestroy_Internal();
    }

    public override bool Back()
    {
        OnBackButtonClick();
        // Returns true even when OnBackButtonClick ignored the press because of a transition.
        return true;
    }

    public void OnBackButtonClick()
    {
        if(uiModule.IsTransitioning()) {
            return;
        }

        NotificationScreen noti = uiModule.GetView<NotificationScreen>();
        if (noti != null) {
            noti.ShowConnectionButton(false);
        }

        uiModule.ShowView(typeof(ActivityTypeSelectionScreen));
    }

    private void PopulateActivities()
    {
        MinigameConfig[] configs = minigameModule.CurrentMinigameType.MinigameConfigs;

        foreach(Transform child in contentParent.transform) {
            if(child != null) {
                Destroy(child.gameObject);
            }
        }
        
       ISaveModule saveModule = GameEngine.Module<ISaveModule>();

       foreach(MinigameConfig config in configs) {
            // Same filter as the background screen: a language-dependent config is listed only
            // when its IsChineseContent equals the saved ChineseContent flag.
            if(config.IsAffectedByLanguage && config.IsChineseContent != saveModule.ChineseContent) {
                continue;
            }

            GameObject activityObj = Object.Instantiate(activityPrefab);

            activityObj.transform.SetParent(contentParent.transform);

            activityObj.transform.localScale = Vector3.one;
            activityObj.transform.position = Vector3.zero;
            activityObj.transform.localPosition = Vector3.zero;

            ActivityItem activityItem = activityObj.GetComponent<ActivityItem>();
            if(activityItem != null) {
                activityItem.Init(minigameModule.CurrentMinigameType.IconBackground, config, OnActivityClick);
            }
        }
    }

    private void OnActivityClick(MinigameConfig config)
    {
        if(uiModule.IsTransitioning()) {
            return;
        }

        NotificationScreen noti = uiModule.GetView<NotificationScreen>();
        if (noti != null) {
            noti.ShowConnectionButton(false);
        }

        // The type-selection background shown by OnRevealed is closed before the minigame is
        // launched.
        uiModule.CloseView(typeof(ActivityTypeSelectionBackgroundScreen));

		minigameModule.LaunchMinigame(config);
    }
}
