/*
 * Static helpers for scenes, resources and platform checks. They cover a coroutine that delays a
 * delegate by one frame, fixed platform flags, and a scene loader that uses a fade transition.
 * They also read text resources, walk a GameObject tree children-first, and build a one-line
 * device summary from SystemInfo.
 */
using UnityEngine;
using System.Collections;
using System;

public class AppUtils {
    public delegate void ActionDelegate();
    /// <summary>
    /// Must be started with StartCoroutine; the single yield null waits until the next frame, then
    /// the delegate is called once.
    /// </summary>
    public static IEnumerator OnNextFrame(ActionDelegate dlg) {
        yield return null;
        dlg();
    }

    
    /// <summary>
    /// Returns true unconditionally, so IsDesktop is always false.
    /// </summary>
    public static bool IsMobile {
        get {
            return true;
        }
    }

    public static bool IsAndroid {
        get {
            return true;
        }
    }

    public static bool IsDesktop {
        get {
            return !IsMobile;
        }
    }

    public static void LoadLevelFade(string level) {
        // Loads the fade prefab from Resources, instantiates it, and gives the level name to its
        // SMTransition component as screenId.
        var sfPrefab = (GameObject)Resources.Load("prefabs/SMFadeTransition");
        var sf = (GameObject)GameObject.Instantiate(sfPrefab);
        var smf = sf.GetComponent<SMTransition>();
        smf.screenId = level;
    }

    public delegate void GameObjectCallback(GameObject gobj);

    public static string LoadTextResource(string file, string ext) {
        try {
            TextAsset resource = (TextAsset)Resources.Load(file);
            // If no TextAsset exists at that path, Resources.Load gives null and reading text
            // throws; the catch logs the name and rethrows.
            return resource.text;
        } catch (Exception ex) {
            Debug.Log("Could not found file: " + file);
            throw ex;
        }
    }

    /// <summary>
    /// Depth-first and post-order: every child subtree is visited before cb runs on gobj itself, so
    /// leaves are handled first.
    /// </summary>
    public static void RecurseGameObject(GameObject gobj, GameObjectCallback cb) {
        for (int i = 0; i < gobj.transform.childCount; ++i) {
            RecurseGameObject(gobj.transform.GetChild(i).gameObject, cb);
        }
        cb(gobj);
    }

    public static string DeviceInfo {
        get {
            // Joins the SystemInfo values into one space-separated line of name:value pairs.
            return "deviceModel:" + SystemInfo.deviceModel +
                " deviceName:" + SystemInfo.deviceName +
                " graphicsDeviceID:" + SystemInfo.graphicsDeviceID + 
                " graphicsDeviceName:" + SystemInfo.graphicsDeviceName + 
                " graphicsDeviceVendor:" + SystemInfo.graphicsDeviceVendor +
                " graphicsDeviceVendorID:" + SystemInfo.graphicsDeviceVendorID +
                " graphicsDeviceVersion:" + SystemInfo.graphicsDeviceVersion +
                " operatingSystem:" + SystemInfo.operatingSystem +
                " systemMemorySize:" + SystemInfo.systemMemorySize;
        }
    }
}
