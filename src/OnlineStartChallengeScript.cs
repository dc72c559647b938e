/*
 * Sends a challenge to the named player with the chosen expansions through the shared network
 * screen, and backs out two screens when the server replies OK.
 */
using UnityEngine;

public class OnlineStartChallengeScript : StartMenuScreen {
	public GuiTextField playerField;
	public SelectedExpansionsScript2 selexp;
	
	/// <summary>
	/// Writes the name under the OnlineChallenge.Player pref key without calling PlayerPrefs.Save.
	/// </summary>
	public static void SetChallenged(string name) {
		PlayerPrefs.SetString("OnlineChallenge.Player", name);
	}
	
	public void StartChallenge() {
		playerField.SavePrefs();
		SelectedExpansions se = selexp.GetSelectedExpansions();
		string player = playerField.text;
		
		WWWForm form = new WWWForm();
		form.AddField("token", OnlineInfoManager.Instance.Token);
		form.AddField("opp", playerField.text);
		WWW www = OnlineInfoManager.Instance.GetStartChallengeWww(player, se);
		
		PerformNetworkScript.Init("Start Challenge", "Challenging " + player, www, delegate(PerformNetworkScript script, string wtext) {
			return "b:2";
		}, true);
		
		LoadMenu("PerformNetworkScreen");
	}
}
