/*
 * Lists every minigame type and leads to the activity list of the chosen one. Initialize_Internal
 * notes whether a HomeScreen view exists, builds items with OnActivityTypeClick as their callback,
 * and starts Bluetooth scanning. Intro then shows the connection button. When the screen was
 * reached from the home screen with no connected train, Intro also shows the
 * DeviceSelectionPrompt. Going back closes the type-selection background and shows HomeScreen.
 */
using System.Collections;
using System.Collections.Generic;

using Core;
using Core.DataTypes;
using Core.Interface;
using RSG;

using Modules.UI;

using UnityEngine;

public class ActivityTypeSelectionScreen : View {
    [SerializeField]
    private GameObject contentParent;

    [SerializeField]
    private GameObject activityTypePrefab;
    
    private IMinigameModule minigameModule;
    private IUIModule uiModule;

    private bool comingFromHomeScreen;

    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);
        minigameModule = GameEngine.Module<IMinigameModule>();
        uiModule = GameEngine.Module<IUIModule>();
                
        HomeScreen homeScreen = uiModule.GetView<HomeScreen>();
        // Sampled once here and only read later in Intro, so it reflects which views existed when
        // this screen was initialised.
        comingFromHomeScreen = homeScreen != null;

        PopulateActivityTypes();

        ActivityTypeSelectionScreenViewInfo info = ViewInfo as ActivityTypeSelectionScreenViewInfo;
        if(info != null) {
        }

        IBluetoothConnectionModule bluetoothConnectionModule = GameEngine.Module<IBluetoothConnectionModule>();
        bluetoothConnectionModule.StartScanning();
        yield return null;
    }

    public override void OnRevealed() {
        base.OnRevealed();
        uiModule.ShowView(typeof(ActivityTypeSelectionBackgroundScreen), EViewLayer.Back);
    }

    public override IEnumerator Intro(string trigger = "Intro")
    {
        NotificationScreen noti = uiModule.GetView<NotificationScreen>();
        if (noti != null) {
            noti.ShowConnectionButton(true);
        }
    
        // The device prompt is shown on the Prompt layer only when both conditions hold. For
        // example, a HomeScreen view present at initialise and TrainIsConnected false shows it; a
        // connected train skips it.
        if (comingFromHomeScreen && !GameEngine.Module<ITrainControllerModule>().TrainIsConnected) {
            uiModule.ShowView(typeof(DeviceSelectionPrompt), EViewLayer.Prompt);
        }

        yield return base.Intro(trigger);
    }

    public override bool Back()
    {
        OnBackButtonClick();
        return true;
    }

    public void OnBackButtonClick()
    {
        // Clicks during a view transition are dropped, so no navigation is requested
        // mid-transition.
        if(uiModule.IsTransitioning()) {
            return;
        }

        NotificationScreen noti = uiModule.GetView<NotificationScreen>();
        if (noti != null) {
            noti.ShowConnectionButton(false);
        }

        uiModule.CloseView(typeof(ActivityTypeSelectionBackgroundScreen));

        uiModule.ShowView(typeof(HomeScreen));
    }

    private void PopulateActivityTypes()
    {
        MinigameType[] types = minigameModule.MinigameTypes;

        foreach(Transform child in contentParent.transform) {
            if(child != null) {
                Destroy(child.gameObject);
            }
        }

        foreach(MinigameType type in types) {
            GameObject activityTypeObj = Object.Instantiate(activityTypePrefab);

            activityTypeObj.transform.SetParent(contentParent.transform);

            activityTypeObj.transform.localScale = Vector3.one;
            activityTypeObj.transform.position = Vector3.zero;
            activityTypeObj.transform.localPosition = Vector3.zero;

            ActivityTypeItem activityTypeItem = activityTypeObj.GetComponent<ActivityTypeItem>();
            if(activityTypeItem != null) {
                activityTypeItem.Init(type, OnActivityTypeClick);
            }
        }
    }

    private void OnActivityTypeClick(MinigameType type)
    {
        if(uiModule.IsTransitioning()) {
            return;
        }

        // CurrentMinigameType must be set before ShowView, because ActivitySelectionScreen reads
        // it while initialising to choose its background and configs.
        minigameModule.CurrentMinigameType = type;
        GameEngine.Module<IUIModule>().ShowView(typeof(ActivitySelectionScreen)); // EViewLayer.Main
    }
}
