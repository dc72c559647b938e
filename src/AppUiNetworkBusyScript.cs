using UnityEngine;

/// <summary>
/// Keeps the busy indicator's active state in step with ui.IsNetworkBusy every frame.
/// </summary>
public class AppUiNetworkBusyScript : MonoBehaviour {
    public AppUi ui;
    public GameObject display;
	
	// Update is called once per frame
	void Update () {
        display.SetActive(ui.IsNetworkBusy);
	}
}
