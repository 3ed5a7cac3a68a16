/*
 * Lists detected hubs as DeviceElement buttons built from bluetoothModule.DetectedDevices.
 * Initialize_Internal sets the target light colour and subscribes to train and Bluetooth events.
 * It then builds the list, starts a wiggle loop on the engine's coroutine runner and starts a scan
 * if one is needed. RefreshScrollList is the single rebuild path: it updates the alert, destroys
 * buttons whose device is gone, then adds or re-sets up the rest. Update drops devices that have
 * not finished interrogation within 30 seconds. When a train connects, the prompt lights it and
 * closes itself four seconds later.
 */
using I2.Loc;
using ZenvaRio;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Modules.UI;
using UnityEngine;
using UnityEngine.UI;
using Core.Interface;

public class DeviceSelectionPromptViewInfo : IViewInfo
{
}

public class DeviceSelectionPrompt : View
{
    /// <summary>
    /// These values also index DeviceSelectionButton's sprites, so reordering them changes which
    /// icon shows.
    /// </summary>
    public enum State
    {
        DisconnectedNoTrain,
        Disconnected,
        Connecting,
        Connected,
        Error
    }

    /// <summary>
    /// Static, so every prompt instance shares it. It is -1 until a prompt initializes, and
    /// GetSelectedColor gives white for -1 because that key is absent.
    /// </summary>
    static int targetColorIndex = -1;

    [SerializeField] GameObject alertGameObject = default;
    [SerializeField] TextMeshProUGUI alertTitle = default;
    [SerializeField] TextMeshProUGUI alertMessage = default;
    [SerializeField] GameObject deviceElementPrefab = default;
    [SerializeField] Transform deviceElementParent = default;
    [SerializeField] CanvasGroup connectTrain = default;
    [SerializeField] Animator connectTrainAnimator = default;

    IBluetoothConnectionModule bluetoothModule;
    ITrainControllerModule trainModule;

    List<DeviceElement> devices = new List<DeviceElement>();

    /// <summary>
    /// Position of the next button to wiggle; it wraps to 0 in WiggleDevices.
    /// </summary>
    int currentDeviceWiggleIndex;
    Coroutine wiggleButtonCoroutine;
    /// <summary>
    /// Button tint per light index. Any index without a key falls back to white in
    /// GetSelectedColor.
    /// </summary>
    readonly Dictionary<int, Color> colors = new Dictionary<int, Color>
    {
        {1, new Color(1, 0.588235294f, 0.588235294f)},
        {2, Color.magenta},
        {3, Color.blue},
        {4, Color.cyan},
        {5, new Color(100f/255f, 1f, 200f/255f)},
        {6, Color.green},
        {7, Color.yellow },
        {9, Color.red }
    };

    /// <summary>
    /// Seconds since detection before a device that is still not interrogated or connecting is
    /// dropped.
    /// </summary>
    const float INTERROGATION_TIME = 30;

    /// <summary>
    /// Starts at 0, so the first Update with Bluetooth on runs the expiry check at once.
    /// </summary>
    float timer;

    protected override IEnumerator Initialize_Internal()
    {
        AnalyticsManager.Instance.TrackState(AnalyticsScreenTag);

        // With 3, GetSelectedColor returns Color.blue for the buttons, and the same index goes to
        // SetLightColor.
        targetColorIndex = 3;

        trainModule = GameEngine.Module<ITrainControllerModule>();
        trainModule.OnDeviceAlertReceived += OnDeviceAlertReceived;
        trainModule.OnTrainDeviceConnected += OnTrainDeviceConnected;

        bluetoothModule = GameEngine.Module<IBluetoothConnectionModule>();
        bluetoothModule.OnDeviceStateChanged += RefreshScrollList;
        bluetoothModule.OnConnectionState += OnConnectionStateChanged;

        RefreshScrollList();

        if (trainModule.TrainIsConnected)
        {
            trainModule.SetLightColor(targetColorIndex);
        }
      
        // Runs on the engine runner, not on this view, so OnClickExit has to stop it through
        // CoroutineStopper.
        wiggleButtonCoroutine = GameEngine.CoroutineRunner.Invoke(WiggleDevices());

        CheckIfBluetoothScanIsNeeded();

        yield return null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if(!pauseStatus)
        {
            // Resuming rebuilds the list, since Bluetooth or devices may have changed while
            // paused.
            RefreshScrollList();
        }
    }

    void Update()
    {
        // While Bluetooth is off, expiry pauses and the timer does not count down.
        if(!bluetoothModule.IsBluetoothEnabled)
        {
            return;
        }

        timer -= Time.deltaTime;
        
        if(timer <= 0)
        {
            // Resetting to 1 runs the check about once per second, not every frame.
            timer = 1;

            // Walks backwards because the RefreshScrollList call inside can remove entries from
            // devices.
            for (int i = devices.Count - 1; i >= 0; i--)
            {
                if (bluetoothModule.DetectedDevices.ContainsKey(devices[i].GetDeviceId()))
                {
                    BluetoothConnectionModule.DeviceInfo deviceInfo = bluetoothModule.DetectedDevices[devices[i].GetDeviceId()];

                    // Example: a device detected at Time.time 100 that is still interrogating at
                    // 130 is removed. Devices in InterrogationFinished or Connecting never expire
                    // here.
                    if (deviceInfo.device.State != DeviceState.InterrogationFinished && deviceInfo.device.State!= DeviceState.Connecting && Time.time - deviceInfo.detectTime >= INTERROGATION_TIME)
                    {
                        bluetoothModule.DetectedDevices.Remove(devices[i].GetDeviceId());
                        RefreshScrollList();
                    }
                }
            }
        }
    }

    void CheckIfBluetoothScanIsNeeded()
    {
        // Scans only when Bluetooth is on, nothing is connected or interrogating, and no hub is
        // attached.
        if(bluetoothModule.IsBluetoothEnabled && bluetoothModule.IsBluetoothNotConnected && !bluetoothModule.IsInterrogating && !trainModule.HasDeviceConnected)
        {
            bluetoothModule.StartScanning();
        }
    }

    protected override void OnDestroy_Internal()
    {
        // The modules are assigned only in Initialize_Internal, so they can still be null here.
        if(bluetoothModule != null)
        {
            bluetoothModule.OnDeviceStateChanged -= RefreshScrollList;
            bluetoothModule.OnConnectionState -= OnConnectionStateChanged;
        }

        if(trainModule != null)
        {
            trainModule.OnDeviceAlertReceived -= OnDeviceAlertReceived;
            trainModule.OnTrainDeviceConnected -= OnTrainDeviceConnected;
        }
    }

    public override bool Back()
    {
        // Back closes the prompt the same way as the exit button, stopping the wiggle loop too.
        OnClickExit();
        return true;
    }

    public void Refresh()
    {
        foreach(DeviceElement device in devices)
        {
            device.Refresh();
        }
    }

    public void Hide()
    {
        GameEngine.Module<IUIModule>().CloseView(typeof(DeviceSelectionPrompt));
    }

    /// <summary>
    /// Once a second, wiggles the next button in order; it pauses and resets while interrogating or
    /// connected. Example: with three buttons, indexes 0, 1 and 2 wiggle at seconds 1, 2 and 3, the
    /// cursor resets at 4, and 0 wiggles again at 5.
    /// </summary>
    IEnumerator WiggleDevices()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            if (!bluetoothModule.IsInterrogating && !trainModule.TrainIsConnected && currentDeviceWiggleIndex < devices.Count)
            {
                if (devices.Count > currentDeviceWiggleIndex)
                {
                    // Each wiggle is its own coroutine on the engine runner, so it overlaps the
                    // one-second loop.
                    GameEngine.CoroutineRunner.Invoke(Wiggle.StartWiggle(devices[currentDeviceWiggleIndex].transform, null, 3, 0.1f, 15));
                }

                currentDeviceWiggleIndex++;
            }
            else
            {
                currentDeviceWiggleIndex = 0;
            }
        }
    }

    void OnDeviceAlertReceived(HubAlertType alert, bool isActive)
    {
        RefreshScrollList();
    }

    void OnTrainDeviceConnected()
    {
        // Re-sends the prompt's colour index to the newly connected train.
        trainModule.SetLightColor(targetColorIndex);
        // Runs on the engine runner; a prompt closed meanwhile is left alone, so the close never
        // reaches a prompt opened again after it.
        GameEngine.CoroutineRunner.Invoke(DelayedClose());
    }

    IEnumerator DelayedClose()
    {
        const float delayBeforeAutoClosing = 4;
        yield return new WaitForSeconds(delayBeforeAutoClosing);
        // Unity's equality makes this true for a destroyed component, which is how a closed prompt
        // is detected.
        if (this != null)
            OnClickExit();
    }

    Color GetSelectedColor()
    {
        if (colors.ContainsKey(targetColorIndex))
        {
            return colors[targetColorIndex];
        }

        return Color.white;
    }

    void UpdateAlert()
    {
        // The alert is hidden first, so only a disabled-Bluetooth state shows it.
        // UpdateConnectionAnimation reads its active state.
        alertGameObject.SetActive(false);

        if(!bluetoothModule.IsBluetoothEnabled)
        {
            alertTitle.text = LocalizationManager.GetTermTranslation("Text Strings/ErrorHandling/BluetoothNotEnabled/titleID");
            alertMessage.text = LocalizationManager.GetTermTranslation("Text Strings/ErrorHandling/BluetoothNotEnabled/txtID");
            alertGameObject.SetActive(true);
        }

        // Runs again at the end of RefreshScrollList, because the animation depends on both the
        // alert and the device count.
        UpdateConnectionAnimation();
    }

    void RefreshScrollList()
    {
        UpdateAlert();
        // Stale buttons are destroyed before adding, so GetDeviceButton only finds buttons whose
        // device still exists.
        CleanupDevices();

        if (bluetoothModule.IsBluetoothEnabled)
        {
            foreach (KeyValuePair<string, BluetoothConnectionModule.DeviceInfo> device in bluetoothModule.DetectedDevices)
            {
                // No new button is made for a non-advertising device. An existing one stays,
                // because CleanupDevices only checks that the key exists.
                if (device.Value.device.State == DeviceState.DisconnectedNotAdvertising)
                {
                    continue;
                }

                DeviceElement deviceElement = GetDeviceButton(device.Key);

                if (deviceElement == null)
                {
                    // The new button's index is devices.Count before the add, which is its
                    // position in the list.
                    devices.Add(AddDeviceButton(device.Value.device));
                }
                else
                {
                    // Existing buttons get the "more than one hub" flag, as new buttons do in
                    // AddDeviceButton.
                    deviceElement.Setup(device.Value.device, devices.IndexOf(deviceElement), bluetoothModule.DetectedDevices.Count > 1, GetSelectedColor());
                }
            }
        }

        UpdateConnectionAnimation();
    }

    void UpdateConnectionAnimation()
    {
        // With no buttons and no alert, the connect animation plays and a scan starts. Every
        // refresh that leaves the list empty calls StartScanning again.
        if(devices.Count == 0 && !alertGameObject.activeInHierarchy)
        {
            //This call is just to ensure the animator properly updates and doesn't end up in the wrong state.
            connectTrain.gameObject.SetActive(false);
            connectTrain.gameObject.SetActive(true);
            connectTrain.alpha = 1;
            connectTrainAnimator.speed = 1;

            bluetoothModule.StartScanning();
        }
        else
        {
            // Alpha 0 and animator speed 0 hide the animation and freeze it.
            connectTrain.alpha = 0;
            connectTrainAnimator.speed = 0;
        }
    }

    DeviceElement AddDeviceButton(ILEGODevice device)
    {
        GameObject clone = Instantiate(deviceElementPrefab, deviceElementParent);
        // Resets the scale after parenting so the layout parent's scale does not distort the
        // button.
        clone.transform.localScale = Vector3.one;

        DeviceElement deviceElement = clone.GetComponent<DeviceElement>();
        deviceElement.Setup(device, devices.Count, bluetoothModule.DetectedDevices.Count > 1, GetSelectedColor());

        return deviceElement;
    }

    void CleanupDevices()
    {
        // Backwards, so RemoveAt does not shift the next index to check.
        for (int i = devices.Count - 1; i >= 0; i--)
        {
            if (!bluetoothModule.DetectedDevices.ContainsKey(devices[i].GetDeviceId()))
            {
                Destroy(devices[i].gameObject);
                devices.RemoveAt(i);
            }
        }
    }

    DeviceElement GetDeviceButton(string deviceId)
    {
        foreach (DeviceElement device in devices)
        {
            // Matches by device id and returns the first hit, or null when there is none.
            if (device.GetDeviceId() == deviceId)
            {
                return device;
            }
        }

        return null;
    }

    void OnConnectionStateChanged(BluetoothConnectionModule.ConnectionState connectionState)
    {
        // Connection changes only refresh the existing buttons; the list is not rebuilt.
        Refresh();
    }

    public void OnClickExit()
    {
        // Stops the wiggle loop before closing, since it does not run on this view.
        GameEngine.CoroutineStopper.Invoke(wiggleButtonCoroutine);
        Hide();
    }
}
