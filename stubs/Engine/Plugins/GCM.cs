// Stand-in for the GCM push plug-in: registers under an id made from the device id, keeps notification settings in PlayerPrefs, and hands on notices the host delivers.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GCM
{
    static Action<Dictionary<string, object>> onMessage;
    static Action<string> onRegistered;

    public static void Initialize() { }

    public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { onMessage = callback; }

    public static void SetRegisteredCallback(Action<string> callback) { onRegistered = callback; }

    public static void SetErrorCallback(Action<string> callback) { }

    public static void Register(params string[] senderIds)
    {
        // Sender ids are ignored, and the id is built from the device id rather than issued by
        // Google's servers as in real GCM.
        PluginQueue.Later(() => onRegistered?.Invoke("gcm-" + SystemInfo.deviceUniqueIdentifier));
    }

    public static void Deliver(Dictionary<string, object> data) { onMessage?.Invoke(data); }

    public static void ClearNotification(int id) { }

    static bool Get(string key) => PlayerPrefs.GetInt("GCM." + key, 1) != 0;

    static void Set(string key, bool on) { PlayerPrefs.SetInt("GCM." + key, on ? 1 : 0); }

    public static bool IsNotificationEnabled() => Get("Enabled");
    public static bool IsNotificationLightsEnabled() => Get("Lights");
    public static bool IsNotificationSoundEnabled() => Get("Sound");
    public static bool IsNotificationVibrationEnabled() => Get("Vibration");
    public static void SetNotificationsEnabled(bool on) { Set("Enabled", on); }
    public static void SetNotificationLights(bool on) { Set("Lights", on); }
    public static void SetNotificationSound(bool on) { Set("Sound", on); }
    public static void SetNotificationVibration(bool on) { Set("Vibration", on); }
}
