/*
 * Shows or hides an error-centre button from the current connection problems, and opens or updates
 * ErrorCenterPrompt. Awake subscribes to Bluetooth and train events, and every handler funnels
 * into RefreshError. RefreshError takes the first problem in priority order, translates its texts,
 * and either hides the button and closes the prompt or shows the button. It opens the prompt only
 * when the button was hidden or the call is forced.
 */
using UnityEngine;
using ZenvaRio;
using System.Collections.Generic;
using Core.Interface;
using Modules.UI;

public class ErrorCenterButton : MonoBehaviour
{
    IUIModule uiModule;
    IBluetoothConnectionModule bluetoothModule;
    ITrainControllerModule trainModule;

    void Awake()
    {
        uiModule = GameEngine.Module<IUIModule>();
        trainModule = GameEngine.Module<ITrainControllerModule>();

        bluetoothModule = GameEngine.Module<IBluetoothConnectionModule>();
        bluetoothModule.OnConnectionState += OnConnectionStateChanged;
        bluetoothModule.OnDeviceConnected += OnDeviceConnected;
        bluetoothModule.OnDeviceDisconnected += OnDeviceDisconnected;

        trainModule.OnDeviceAlertReceived += OnDeviceAlertReceived;
        trainModule.OnTrainDeviceConnected += RefreshDeviceConnected;
        trainModule.OnTrainDeviceDisconnected += RefreshDeviceConnected;

        RefreshError();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Refocus is ignored before Awake and while a HomeScreen, GenericPrompt or WelcomeScreen
        // view exists.
        if(uiModule == null || !hasFocus || uiModule.GetView<HomeScreen>() != null ||  uiModule.GetView<GenericPrompt>() != null || uiModule.GetView<WelcomeScreen>() != null)
        {
            return;
        }

        RefreshError();
    }

    void OnDestroy()
    {
        if(bluetoothModule != null)
        {
            bluetoothModule.OnConnectionState -= OnConnectionStateChanged;
            bluetoothModule.OnDeviceConnected -= OnDeviceConnected;
            bluetoothModule.OnDeviceDisconnected -= OnDeviceDisconnected;
        }

        if (trainModule != null)
        {
            trainModule.OnDeviceAlertReceived -= OnDeviceAlertReceived;
            trainModule.OnTrainDeviceConnected -= RefreshDeviceConnected;
            trainModule.OnTrainDeviceDisconnected -= RefreshDeviceConnected;
        }

    }

    void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    void RefreshDeviceConnected()
    {
        // Connect and disconnect events for a fake train do not trigger a refresh.
        if(!trainModule.IsFakeTrain)
        {
            RefreshError();
        }
    }

    public void RefreshError(bool force = false)
    {
        // Both texts staying empty means no problem, which hides the button below.
        var titleID = string.Empty;
        var messageID = string.Empty;

        if (LEGODeviceManager.Instance.BluetoothState == BluetoothState.MissingLocationPermission)
        {
            titleID = I2.Loc.LocalizationManager.GetTermTranslation("Text Strings/ErrorHandling/MissingLocationPermission/titleID");
            messageID = I2.Loc.LocalizationManager.GetTermTranslation("Text Strings/ErrorHandling/MissingLocationPermission/txtID");
        }
        else if (!UnityEngine.Input.location.isEnabledByUser && bluetoothModule.DetectedDevices.Count == 0)
        {
            titleID = I2.Loc.LocalizationManager.GetTermTranslation("Text Strings/ErrorHandling/MissingLocationPermission/titleID");
            messageID = I2.Loc.LocalizationManager.GetTermTranslation("Text Strings/ErrorHandling/MissingLocationPermission/txtID");
        }
        else if (MiscWrapper.IsPowerSaverOn())
        {
            string osType = "Android";
            titleID = I2.Loc.LocalizationManager.GetTermTranslation("Text Strings/BluetoothConnection/PowerSaverPopup/titleID");
            // The key built here is "Text
            // Strings/BluetoothConnection/PowerSaverPopupAndroid/txtID"; only the Android text is
            // used.
            messageID = I2.Loc.LocalizationManager.GetTermTranslation("Text Strings/BluetoothConnection/PowerSaverPopup" + osType + "/txtID");
        }
        else if(trainModule.HasAlerts(ref titleID, ref messageID))
        {
            titleID = I2.Loc.LocalizationManager.GetTermTranslation(titleID);
            messageID = I2.Loc.LocalizationManager.GetTermTranslation(messageID);
        }

        // The button hides only when both texts are empty.
        if (string.IsNullOrEmpty(titleID) && string.IsNullOrEmpty(messageID))
        {
            ErrorCenterPrompt prompt = uiModule.GetView<ErrorCenterPrompt>();

            //If the prompt is open we close it
            if (prompt != null) 
            {
                uiModule.CloseView(typeof(ErrorCenterPrompt));
            }
            
            Show(false);
        }
        else
        {
            // The prompt opens on its own only when the button was hidden until now, or on force.
            // Example: the first alert finds the button inactive and opens the prompt; a second
            // alert while the button is shown leaves the prompt closed until a tap.
            if(!gameObject.activeInHierarchy || force)
            {
                ErrorCenterPrompt prompt = uiModule.GetView<ErrorCenterPrompt>();
                
                if(prompt == null)
                {
                    // The view info carries texts that are already translated.
                    uiModule.ShowView(typeof(ErrorCenterPrompt), EViewLayer.Prompt, new ErrorCentrePromptViewInfo(titleID, messageID));
                }
                else
                {
                    prompt.RefreshError(titleID, messageID);
                }
            }

            Show(true);
        }
    }

    void OnDeviceAlertReceived(HubAlertType alert, bool isActive)
    {   
        RefreshError();
    }

    void OnConnectionStateChanged(BluetoothConnectionModule.ConnectionState connectionState)
    {
        RefreshError();
    }

    void OnDeviceDisconnected(ILEGODevice legoDevice)
    {
        RefreshError();
    }

    void OnDeviceConnected(ILEGODevice legoDevice)
    {
        RefreshError();
    }

    public void OnClickButton()
    {
        var eventData = new Dictionary<string, string>
        {
            { "Action", "ButtonPressed" }
        };

        AnalyticsManager.Instance.TrackCustom("Error Centre", eventData);

        // Forcing opens or updates the prompt even though the button is already visible.
        RefreshError(true);
    }
}
