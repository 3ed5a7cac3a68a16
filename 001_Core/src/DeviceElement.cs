/*
 * Draws one Bluetooth device row in a device list. Awake caches the train and Bluetooth modules,
 * and Setup binds a device, builds its short id and calls Refresh. Refresh maps the device state
 * to sprites, lights and button availability. Update shows the disconnect button each frame once
 * interrogation has finished. A click starts a connection through the device manager only when no
 * other connection is active or pending.
 */
using ZenvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DeviceElement : MonoBehaviour
{
    [SerializeField] private ButtonDown button;
    [SerializeField] private TextMeshProUGUI deviceName;
    [SerializeField] private TextMeshProUGUI deviceId;
    [SerializeField] private Image background;
    /// <summary>
    /// Refresh reads indices 1 to 3, so the array needs at least four entries.
    /// </summary>
    [SerializeField] private Sprite[] stateSprites;
    [SerializeField] private Image lightImage;
    [SerializeField] private GameObject scanningImage;
    [SerializeField] private Animator disconnectButtonAnimator;
    [SerializeField] private ButtonDown disconnectButton;

    /// <summary>
    /// Null until Setup succeeds, and GetDeviceId and Refresh both read it without a check, so they
    /// must not run before Setup.
    /// </summary>
    private ILEGODevice device;
    private ITrainControllerModule trainModule;
    private IBluetoothConnectionModule bluetoothModule;

    /// <summary>
    /// Colour given to Setup, shown on the light only once interrogation has finished; the
    /// interrogating state uses blue instead.
    /// </summary>
    private Color lightColor;

    public string GetDeviceId()
    {
        return device.DeviceID;
    }

    /// <summary>
    /// Setup uses trainModule for the identifier count, so these lookups must run before any Setup
    /// call.
    /// </summary>
    private void Awake()
    {
        trainModule = GameEngine.Module<ITrainControllerModule>();
        bluetoothModule = GameEngine.Module<IBluetoothConnectionModule>();
    }

    /// <summary>
    /// The disconnect button is shown and enabled only while the device is in the
    /// InterrogationFinished state, and is hidden in every other state.
    /// </summary>
    private void Update()
    {
        if (disconnectButtonAnimator != null && device != null)
        {
            disconnectButtonAnimator.SetBool("Show", device.State == DeviceState.InterrogationFinished);
            disconnectButton.enabled = device.State == DeviceState.InterrogationFinished;
        }
    }


    public void Setup(ILEGODevice legoDevice, int index, bool displayName, Color color)
    {
        if (legoDevice == null)
        {
            return;
        }

        device = legoDevice;
        lightColor = color;

        // Copies AmountOfIdentifier characters and skips every third position (2, 5, 8 and so on).
        // For example, with a count of 4, "ABxCDxEF" gives "ABCD". DeviceID must be long enough to
        // reach the last index taken, or the indexer throws.
        int counter = 0;
        string shortId = string.Empty;
        for (int i = 0; i < trainModule.Config.AmountOfIdentifier; i++)
        {
            if (counter % 3 == 2)
            {
                counter++;
            }
            shortId += legoDevice.DeviceID[counter];
            counter++;
        }

        // The visible label is the 1-based list position, so index 0 is shown as "1".
        deviceName.text = (index + 1).ToString();
        deviceName.gameObject.SetActive(displayName);

        deviceId.text = shortId;

        Debug.Log("DeviceID" + legoDevice.DeviceID);
        Debug.Log("FirmwareRevision" + legoDevice.DeviceInfo.FirmwareRevision);
        Debug.Log("HardwareRevision" + legoDevice.DeviceInfo.HardwareRevision);
        Debug.Log("RadioFirmwareVersion" + legoDevice.DeviceInfo.RadioFirmwareVersion);
        Debug.Log("SoftwareRevision" + legoDevice.DeviceInfo.SoftwareRevision);
        Debug.Log("SystemDeviceNumber" + legoDevice.SystemDeviceNumber);

        Refresh();
    }

    public void Refresh()
    {
        Debug.LogFormat("ID {0}   State {1}", device.DeviceID, device.State);

        // Tint is reset to white first because only the default case grays it; without the reset a
        // device that became usable again would stay gray.
        button.GetComponent<Image>().color = Color.white;
        // Scanning indicator is on only while interrogating; the cases below also set it for their
        // own states.
        scanningImage.SetActive(device.State == DeviceState.Interrogating);
        switch (device.State)
        {
            case DeviceState.Interrogating:
                lightImage.color = Color.blue;
                lightImage.gameObject.SetActive(true);
                scanningImage.SetActive(true);
                background.sprite = stateSprites[2];
                button.enabled = false;
                break;
            case DeviceState.InterrogationFinished:
                background.sprite = stateSprites[3];
                lightImage.color = lightColor;
                lightImage.gameObject.SetActive(true); 
                button.enabled = false;
                break;
            case DeviceState.DisconnectedAdvertising:
                lightImage.gameObject.SetActive(false);
                scanningImage.SetActive(false);
                background.sprite = stateSprites[1];
                button.enabled = true;
                break;
            default:
                lightImage.gameObject.SetActive(false);
                scanningImage.SetActive(false);
                background.sprite = stateSprites[1];
                button.GetComponent<Image>().color = Color.gray;
                button.enabled = false;
                break;
        }

        // The short id stays hidden unless the train module's debug flag is on.
        deviceId.gameObject.SetActive(trainModule.ShowDebugId);
    }

    public void OnClickDevice()
    {
        Debug.LogFormat("TrainIsConnected {0} IsFake {1} IsBluetoothNotConnected {2} isinterrogating {3} attempting {4}",
                        trainModule.TrainIsConnected, trainModule.IsFakeTrain, bluetoothModule.IsBluetoothNotConnected,
                        bluetoothModule.IsInterrogating, bluetoothModule.attemptingConnectionID);

        // Refuses the click when a non-fake train is connected, when IsBluetoothNotConnected is
        // false, when an interrogation is running, or when another attempt ID is already recorded.
        if ((trainModule.TrainIsConnected && !trainModule.IsFakeTrain) ||
            (!bluetoothModule.IsBluetoothNotConnected ||
             bluetoothModule.IsInterrogating ||
             !string.IsNullOrEmpty(bluetoothModule.attemptingConnectionID)))
        {
            return;
        }

        Debug.Log("OnClickDevice");

        // The ID is recorded before connecting, so later clicks on any row are refused by the
        // guard above until attemptingConnectionID is empty again.
        bluetoothModule.attemptingConnectionID = device.DeviceID;
        LEGODeviceManager.Instance.ConnectToDevice(device);
    }

    public void OnClickDisconnect()
    {
        // Disconnects through the train module, which picks the device itself; this row's device
        // is not passed.
        trainModule.DisconnectTrainDevice();
    }
}
