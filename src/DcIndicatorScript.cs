/*
 * Shows a message box saying the notification server connection is lost.
 */
using UnityEngine;

public class DcIndicatorScript : MonoBehaviour {

    public GameObject DcBtn;

	public void ShowMsg()
    {
        MsgBoxScript.Show("Disconnected from the notification server. You are not receiving game updates.", null);
    }
}
