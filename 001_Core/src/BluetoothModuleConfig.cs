/*
 * Empty configuration asset type for the bluetooth module, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class BluetoothModuleConfig : ScriptableObject
{
}
