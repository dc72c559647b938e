/*
 * State for an updater component: a base URL with per-platform suffixes, a UI reference and check
 * progress.
 */
using UnityEngine;

public class UpdaterLogic : MonoBehaviour {
	public string url;
	static string macSuffix = "/mac";
	static string winSuffix = "/win";
	
	public UpdaterUI ui;
	protected Launchie.Launchie launchieInstance;

	string game_name;

	private int check_state = -1;
	string availableVersion;
	double patchSize;
}
