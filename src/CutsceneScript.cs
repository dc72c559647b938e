/*
 * Fills the cutscene screen's story, synopsis and header labels from the level XML resource named
 * by the static InitLevel, which must be set before Start runs. The buttons then swap story and
 * synopsis with a one-second colour tween, start a transition to the gameboard screen, or fade
 * back to the main menu.
 */
using UnityEngine;
using System.Xml;

using Holoville.HOTween;

public class CutsceneScript : MonoBehaviour {
	public GuiLabel storyLabel;
	public GuiLabel synopsisLabel;
	public GuiLabel headerLabel;
	public GuiBackgroundImage bkgImage;
	public GameObject transitionPrefab;
	
	public static string InitLevel;
	public bool StoryVisible;

	/// <summary>
	/// Joins the inner text of every node that matches the XPath, taken relative to node, with a
	/// blank line between entries. For example, two &lt;p&gt; nodes A and B give "A\n\nB", and no
	/// matches give an empty string.
	/// </summary>
	string TextNodes(XmlNode node, string select) {
		string ret = string.Empty;
		foreach (XmlNode c in node.SelectNodes(select)) {
			ret += (ret.Length == 0 ? string.Empty : "\n\n") + c.InnerText;
		}
		return ret;
	}

	// Use this for initialization
	public void Start () {
		if (InitLevel != null) {
			TextAsset txtAsset = (TextAsset)Resources.Load(InitLevel);
			var doc = new XmlDocument();
			doc.LoadXml(txtAsset.text);
			doc.Normalize();

			XmlNode cutsceneNode = doc.SelectSingleNode("level/cutscene");
			if (cutsceneNode != null) {
				storyLabel.text = TextNodes(cutsceneNode, "story/p");
				synopsisLabel.text = TextNodes(cutsceneNode, "synopsis/li");
				// The cutscene element must carry a header attribute, because its value is read
				// with no null check.
				headerLabel.text = (cutsceneNode.Attributes["header"].Value);
			} else {
				Debug.Log("Unable to load cutscene " + InitLevel + ".");
			}
		}
	}
	
	public void OnReadStoryClick() {
		// Each click flips the flag and cross-fades the two labels: the story fades to white while
		// the synopsis fades to clear, or the other way round.
		StoryVisible = !StoryVisible;
		HOTween.To(storyLabel, 1, "GuiColor", StoryVisible ? Color.white : Color.clear);
		HOTween.To(synopsisLabel, 1, "GuiColor", StoryVisible ? Color.clear : Color.white);
	}
	
	public void OnBeginClick() {
		GameObject tinst = (GameObject)Instantiate(transitionPrefab);
		SMTransition tsc = tinst.GetComponent<SMTransition>();
		tsc.screenId = "gameboard";
	}
	
	public void OnBackClick() {
		AppUtils.LoadLevelFade("MainMenu");
	}
}
