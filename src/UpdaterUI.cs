/*
 * Holds the scene references for an updater display: its background, panels, buttons, labels and a
 * version text template.
 */
using UnityEngine;

public class UpdaterUI : MonoBehaviour {
	
	public GameObject background;

	public GameObject updatePanel;
	public GameObject downloadPanel;
	public GameObject completedPanel;

	public GuiButton updateNotifier;

	// update panel
	public GuiLabel versionText;
	public GuiLabel releaseNotes;
	public GuiLabel downloadProgress;
	public GuiButton autoUpdateButton;

	public string versionTextTemplate;

	private UpdaterLogic updateLogic;
}
