/*
 * Activates this device with the server and turns on purchase flags from the reply. The device ID
 * and info are sent through PerformNetworkScript, and the result is handled by a callback.
 */
using UnityEngine;

public class OnlineActivationScript : StartMenuScreen
{
    public void Start()
    {
        base.Start();
    }

    public void PerformDeviceActivation()
    {
        ActivateDevice();
    }

    public void ActivateDevice()
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        string deviceInfo = AppUtils.DeviceInfo;
        WWW www = OnlineInfoManager.Instance.getActivateDeviceWww( deviceId, deviceInfo );

        PerformNetworkScript.Init( "Device Activation", "Activating device...",
            www,
            (PerformNetworkScript script, string wtext) => 
            {
                // The reply is read as a comma-separated list of tokens. Known tokens set their
                // purchase flag, and unknown ones are only logged. For example, "expansion,bnb"
                // sets the main-package flag and the flag for the third lock type. The flags are
                // only ever set to true, never cleared.
                string[] purch = wtext.Split(',');

                foreach( string u in purch )
                {
                    Debug.Log("Purchased " + u );

                    if( u == "expansion" )
                    {
                        Registration.Instance.HasMainPackageVar.Value = true;
                    }
                    else if( u == "gambits" )
                    {
                        Registration.Instance.HasGabmbitsExpansion.Value = true;
                    }
                    else if( u == "bnb" )
                    {
                        Registration.Instance.HasCrisisBasesAndShips.Value = true;
                    }
                }
                return "b:2";
            }, true );

        LoadMenu("PerformNetworkScreen");
    }
}
