/*
 * Runs the app's startup as a coroutine. It sets the frame rate for mobile or desktop, makes sure
 * the main OBB expansion file is present, checks online messages, and goes to the start screen
 * unless an online game is waiting. One frame later it tracks the login.
 */
using System.Collections;
using UnityEngine;

public class StartGameScript : MonoBehaviour
{
    public string StartLevel;
    public int targetFrameRate = 30;
    public int mobileTargetFrameRate = 30;

    public void Awake() {
    }
	// Use this for initialization
	public IEnumerator Start() {
        Application.targetFrameRate = 30;
        if (AppUtils.IsMobile) {
            Application.targetFrameRate = mobileTargetFrameRate;
        }
        else {
            Application.targetFrameRate = targetFrameRate;
        }
        Debug.Log("SystemInfo.deviceUniqueIdentifier="+SystemInfo.deviceUniqueIdentifier+".");

        var expPath = GooglePlayDownloader.GetExpansionFilePath();
        // With no external storage the OBB check is skipped and startup continues.
        if (expPath == null) {
            Debug.Log("External storage is not available!");
        }

        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            if (mainPath == null)
            {
                yield return StartCoroutine(FetchOBB(expPath));
            }
        }
        OnlineInfoManager.Instance.CheckMsgReceived();
        if (!OnlineGameLoader.Instance.CheckForOnlineGame()) {
            GuiNavManager.Instance.GoToStart(true);
        }
        // Login tracking happens one frame after navigation starts.
        yield return null;

        Telemetry.Instance.TrackLogin();
    }

    /// <summary>
    /// Asks GooglePlayDownloader for the OBB once if it is missing, then polls every frame until
    /// its path appears.
    /// </summary>
    IEnumerator FetchOBB (string expPath) {
                string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                if (mainPath == null)
                {
                    GooglePlayDownloader.FetchOBB();
                    Debug.Log("Fetching OBB");
                }
                while (mainPath == null)
                {
                    mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                    yield return 0;
                }

                Debug.Log("Fetching completed");
                yield break;
    }
}
