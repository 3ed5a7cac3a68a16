/*
 * Asks the player to connect a toy and hides itself once one connects or the player skips.
 * OnEnable shows the no-toy button when the game allows play without a toy and subscribes to
 * device connections; OnDisable stops the turn-on sound and unsubscribes. Update drives the
 * troubleshooting button's animator and handles Escape. The isIndicationBeingDisplayed flag makes
 * only the first way of leaving take effect.
 */
using System.Collections;
using System.Collections.Generic;

using Core.DataTypes;
using Core.Interface;
using Modules.UI;
using UnityEngine;
using ZenvaRio;

public class ConnectionIndicationPrompt : View {
    [SerializeField]
    private GameObject noToyButton;

    [SerializeField]
    private SoundId turnOnSound;

    [SerializeField]
    private Animator troubleshootingButton;

    [SerializeField]
    private string troubleshootingButtonTrigger;

    [SerializeField]
    private float connectionAnimDuration;

    private IUIModule uiModule;
    /// <summary>
    /// Seconds since Initialize_Internal reset it; Update compares it against
    /// connectionAnimDuration.
    /// </summary>
    private float timerSinceAnimationIsPlaying = 0;
    /// <summary>
    /// Set in OnEnable and cleared by whichever close path runs first, so later button clicks and
    /// connection events are ignored.
    /// </summary>
    private bool isIndicationBeingDisplayed = false;
    private IBluetoothConnectionModule bluetoothModule;

    /// <summary>
    /// Fetches the Bluetooth module on first use and caches it.
    /// </summary>
    private IBluetoothConnectionModule BluetoothModule {
        get {
            if (bluetoothModule == null) {
                bluetoothModule = GameEngine.Module<IBluetoothConnectionModule>();
            }
            return bluetoothModule;
        }
    }

    public void OnEnable() {
        IGameModule gameModule = GameEngine.Module<IGameModule>();
        noToyButton.gameObject.SetActive(gameModule.AllowPlayWithoutToy);
        isIndicationBeingDisplayed = true;
        GameEngine.Module<IBluetoothConnectionModule>().OnDeviceConnected += BluetoothConnectionModule_OnDeviceConnected;
    }

    void OnDisable() {
        if (turnOnSound.IsValid) {
            GameEngine.Module<ISoundModule>().StopSoundGroup(turnOnSound);
        }
        GameEngine.Module<IBluetoothConnectionModule>().OnDeviceConnected -= BluetoothConnectionModule_OnDeviceConnected;
    }


    protected override void Update_Internal()
    {
        // uiModule is assigned here on every frame and is then used by the back and button
        // handlers.
        uiModule = GameEngine.Module<IUIModule>();
        timerSinceAnimationIsPlaying += Time.deltaTime;
        // The button animates once the timer passes connectionAnimDuration, or at once while
        // Bluetooth is off. For example, with a duration of 5 it starts after 5 seconds of the
        // prompt showing.
        bool shouldPlayAnimation = timerSinceAnimationIsPlaying > connectionAnimDuration || BluetoothModule.IsBluetoothEnabled == false;
        troubleshootingButton.SetBool(troubleshootingButtonTrigger, shouldPlayAnimation);

        if (Input.GetKeyDown(KeyCode.Escape) && uiModule.GetView<GenericPrompt>() == null) {
            OnBackButtonClick();
        }
    }

    protected override IEnumerator Initialize_Internal()
    {
        // If a device is already connected or being interrogated, the prompt hides itself at once
        // by deactivating its GameObject, which also runs OnDisable.
        if (BluetoothModule.IsInterrogating || GameEngine.Module<ITrainControllerModule>().HasDeviceConnected) {
            NextScreen();
        }

        timerSinceAnimationIsPlaying = 0;
        ConnectionIndicationPromptViewInfo info = ViewInfo as ConnectionIndicationPromptViewInfo;
        if(info != null) {
        }

        yield return null;
    }

    public override bool Back()
    {
        OnBackButtonClick();
        return true;
    }

    public void OnBackButtonClick()
    {
        isIndicationBeingDisplayed = false;
        uiModule.CloseView(typeof(ConnectionIndicationPrompt));
    }
    public void OnNoTrainButtonClick() {
        if (!isIndicationBeingDisplayed) {
            return;
        }
        var eventData = new Dictionary<string, string> { { "Action", "ConnectionSkip" } };
        AnalyticsManager.Instance.TrackCustom("TrainConnection", eventData);

        uiModule.CloseView(typeof(ConnectionIndicationPrompt));
        isIndicationBeingDisplayed = false;
    }

    public void OnTroubleshootingButtonClick() {
        if (!isIndicationBeingDisplayed) {
            return;
        }
        var eventData = new Dictionary<string, string> { { "Action", "Troubleshooting" } };
        AnalyticsManager.Instance.TrackCustom("TrainConnection", eventData);

        uiModule.CloseView(typeof(ConnectionIndicationPrompt));
        isIndicationBeingDisplayed = false;
        animator.SetTrigger("Outro");
    }

    private void BluetoothConnectionModule_OnDeviceConnected(ILEGODevice legoDevice) {
        if (isIndicationBeingDisplayed) {
            StartCoroutine(HideIndication());
        }
    }

    IEnumerator HideIndication() {
        if (!isIndicationBeingDisplayed) {
            yield break;
        }
        isIndicationBeingDisplayed = false;

        // The Outro animation gets 0.25 seconds before NextScreen deactivates the GameObject.
        animator.SetTrigger("Outro");
        yield return new WaitForSeconds(0.25f);
        NextScreen();

    }

    private void NextScreen() {
        gameObject.SetActive(false);
    }
}
