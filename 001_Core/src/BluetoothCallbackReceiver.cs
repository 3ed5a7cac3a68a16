/*
 * Passes each Bluetooth state string given to BluetoothStateChanged on to every subscriber of
 * OnBluetoothStateChanged; with no subscribers nothing happens.
 */
using System;
using UnityEngine;

public class BluetoothCallbackReceiver : MonoBehaviour
{
    public event Action<string> OnBluetoothStateChanged;

    public void BluetoothStateChanged(string state)
    {
        if (this.OnBluetoothStateChanged != null)
        {
            this.OnBluetoothStateChanged(state);
        }
    }
}
