namespace ZenvaRio
{
/// <summary>
/// BLE protocol version of a device; Unknown until the version has been determined.
/// </summary>
public enum DeviceCompatibleProtocolSpecificationVersionType
{
     LEDeviceCompatibleProtocolVersionV2x, // BLE protocol version 2.x;
     LEDeviceCompatibleProtocolVersionV3x , //BLE protocol version 3.x;
     LEDeviceCompatibleProtocolVersionBootLoaderV3x , //Boot Loader protocol (used to flash devices),partially based on BLE protocol version 3.x;
     Unknown      //Compatible protocol version was not determined yet. For example: an advertising device;
}

    //
    // Summary:
    //     Could be used to get the reason a device was disconnected;
    public enum DeviceDisconnectReason
    {
        /// <summary>
        /// Reason for a disconnect; FailedToConnect is the case where the connection never got
        /// made.
        /// </summary>
        Closed,
        ConnectionLost,
        FailedToConnect
    }

    //
    // Summary:
    //     //：设备的功能类型;
    public enum DeviceFunction
    {
     
     /// <summary>
     /// Function types a device can have.
     /// </summary>
     CentralMode,  //Capable of working in Central Mode (For example: Move Hub);
     PeripheralMode, //Capable of working in Peripheral Mode (For example: Technic Medium Hub);
     IOPorts , //Has IO ports, can be connected to LE/Control+;
     ActsAsRemoteController ,//Can act as a remote controller;
     Unknown  
   }

    //
    // Summary:
    //     Could be used to get the current device flashing state;
    public enum DeviceFlashState
    {
        //
        // Summary:
        //     Device flash state is "Idle" means no any flash Activity;
        Idle,

        //
        // Summary:
        //     Device flash state is "WaitingToConnectToBootLoader" means flashing process has been
        //     queued but has not yet started;
        WaitingToConnectToBootLoader,

        //
        // Summary:
        //     Device flash state is "ConnectingToBootLoader" means the device is connecting to
        //     the boot loader BLE service;
        ConnectingToBootLoader,

        //
        // Summary:
        //     Device flash state is "ConnectedToBootLoader" means device is connected to the
        //     boot loader BLE service, and ready to start flashing;
        ConnectedToBootLoader,

        //
        // Summary:
        //     Device flash state is "Flashing" means the device is undergoing flashing (because
        //     a DeviceFlashRequest was made).
        Flashing,

        //
        // Summary:
        //     Device flash state is "FlashingCompleted" means the device flashing has completed
        //     successfully.
        FlashingCompleted,

        //
        // Summary:
        //     Device flash state is "WaitingForNewlyFlashedDeviceToAdvertise" means the device
        //     is waiting for the newly flashed firmware to start advertising;
        WaitingForNewlyFlashedDeviceToAdvertise,

        //
        // Summary:
        //     Device flash state is "ConnectingToNewlyFlashedDevice" means the device is in
        //     the process of connecting to the newly flashed device;
        ConnectingToNewlyFlashedDevice
    }

    //
    // Summary:
    //     Could be used to get devicemanager status;
    public enum DeviceManagerState
    {
        //
        // Summary:
        //     The DeviceManager is probing for devices with the user specified pattern The DeviceManager
        //     is probing for devices with the user specified pattern;
    ScanRequested,

    //
    // Summary:
    //     The DeviceManager is actively scanning for devices The DeviceManager is actively
    //     scanning for devices;
    Scanning,

    //
    // Summary:
    //     The DeviceManager is not scanning for devices The DeviceManager is not scanning for
    //     devices;
    NotScanning
     }


    //
    // Summary:
    //     Could be used to get the Bluetooth state of the Device.
    public enum BluetoothState
    {
    
    //
    // Summary:
    //     Represents the unknown Bluetooth state of the Device. For example: when the system
    //     is in the middle of a Bluetooth state change.
    Unknown,
    //
    // Summary:
    //     User has given permission to use Bluetooth.(Only on iPadOS and later);
        On ,
    //
    // Summary:
    //     User has disapproved the use of Bluetooth on this iOS device.(Only on iPadOS and later);
        Off  ,

    //
    // Summary:
    //     Android 11 and above require LocationPermission for doing scanning operations. It
    //     indicates that LocationPermission was missing, so the probing can't process;
    MissingLocationPermission
    }

    //
    // Summary:
    //     Could be used to get the current device state;
    public enum DeviceState
    {
        /// <summary>
        /// Disconnected but still advertising, so the device can be found and connected.
        /// </summary>
        DisconnectedAdvertising,

        //
        // Summary:
        //     Disconnected_Not_Advertising state means not advertising in either peripheral or
        //     central modes and is disconnected. Disconnected_Not_Advertising state means not
        //     advertising in either peripheral or central modes and is disconnected.
        DisconnectedNotAdvertising,
        /// <summary>
        /// Connection steps in order: Connecting, then Interrogating, then InterrogationFinished.
        /// </summary>
        Connecting,
        Interrogating,
        InterrogationFinished
    }

    //
    // Summary:
    //     Could be used to get the "Post device flashing" action after a successful flashing;
    public enum FlashCompletionAction
    {
        //
        // Summary:
        //     No action after Flashing completed;    
        NotConfigured,

        //
        // Summary:
        //     Turn off device after flashing process completed;
        TurnOff,

        //
        // Summary:
        //     Advertises the newly flashed firmware image after flashing process completed;
        AdvertiseNewImage,

        //
        // Summary:
        //     Advertises and Automatically connects to the image after flashing process completed ;
        AdvertiseAndAutoConnect
    }

    //
    // Summary:
    //     Contains all possible error codes;
    public enum FlashErrorCode
    {
        //
        // Summary:
        //     General error;
        General = 200,
        
        //
        // Summary:
        //     Time out connecting to BOOT LOADER state;
        TimedOutConnectingToBootLoader = 201,

        //
        // Summary:
        //     Time out connecting to newly flashed firmware image;
        TimeOutConnectingToFlashedDevice = 202
    }

    //
    // Summary:
    //     Identifies types of hub alerts;
    public enum HubAlertType
    {
        /// <summary>
        /// Unknown is the first value, 0, for alerts that fit no other type.
        /// </summary>
        Unknown,
        
        //
        // Summary:
        //     Low voltage alert, Battery voltage dropped below alert threshold;
        LowVoltage,
       
        //
        // Summary:
        //     High current alert, Motor or Device over-current threshold;
        HighCurrent,

        //
        // Summary:
        //     Low signal strength alert, Bluetooth connection is not good;
        LowSignalStrength,
        
        //
        // Summary:
        //     High power use alert, Lots of power being consumed by the hub or its motors;
        HighPowerUse
    }

    //
    // Summary:
    //     Allows the user to receive updates about changes to the state of a LEGOCurrentSensor
    //     instance.
    public interface ILEGOCurrentSensorDelegate : ILEGOServiceDelegate
    {
        //
        // Summary:
        //     Gets called every time the rawValue is updated;
        void DidUpdateMilliAmp(LEGOCurrentSensor currentSensor, LEGOValue oldMilliAmp, LEGOValue newMilliAmp);
    }
}
