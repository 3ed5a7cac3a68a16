/*
 * Keeps a persistent overlay with an error-centre button and a connection button. After
 * Initialize_Internal subscribes to Bluetooth connection changes, the connection button is shown
 * only during a minigame while the state is anything but Connected.
 */
using System.Collections;
using Modules.UI;
using UnityEngine;

public class NotificationScreen : View
{
    [SerializeField] private ErrorCenterButton errorCenterButton;
    [SerializeField] private GameObject connectionButton;

    private ITrainControllerModule trainModule;
    private IBluetoothConnectionModule bluetoothConnectionModule;
    private IMinigameModule minigameModule;

    protected override IEnumerator Initialize_Internal()
    {
        trainModule = GameEngine.Module<ITrainControllerModule>();
        bluetoothConnectionModule = GameEngine.Module<IBluetoothConnectionModule>();
        minigameModule = GameEngine.Module<IMinigameModule>();

        // The connection button starts hidden until a connection change arrives during a minigame.
        ShowConnectionButton(false);

        // The overlay survives scene loads, so the subscription below stays active across scenes.
        DontDestroyOnLoad(gameObject);

        bluetoothConnectionModule.OnConnectionState += OnConnectionChanged;

        NotificationScreenViewInfo info = ViewInfo as NotificationScreenViewInfo;
        if (info != null)
        {
        }

        yield return null;
    }

    protected override void OnDestroy_Internal()
    {
    }
    
    /// <summary>
    /// Showing goes through RefreshError(false) instead of activating the object directly; hiding
    /// just deactivates it.
    /// </summary>
    public void ShowErrorCentreButton(bool show)
    {
        if (show)
        {
            errorCenterButton.RefreshError(false);
        }
        else
        {
            errorCenterButton.gameObject.SetActive(false);
        }
    }

    public void ShowConnectionButton(bool show)
    {
        connectionButton.SetActive(show);
    }

    /// <summary>
    /// Outside a minigame the event is ignored and the button keeps its current visibility.
    /// </summary>
    private void OnConnectionChanged(BluetoothConnectionModule.ConnectionState state)
    {
        if (minigameModule.CurrentMinigame != null)
        {
            ShowConnectionButton(state != BluetoothConnectionModule.ConnectionState.Connected);
        }
    }
}

public class NotificationScreenViewInfo : IViewInfo
{
}
