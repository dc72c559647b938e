/*
 * Builds a player profile from XML attributes of the user_profile element, using defaults for any
 * that are missing.
 */
using System.Xml;

public class UserProfile {
	public int wins;
	public int losses;
	public int level;
	public int currentStars;
	public int totalStars;
	public string avatar;
	
	public UserProfile(string xml) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		
		// If the element is absent, node is null and each reader below returns its default.
		XmlNode node = doc.SelectSingleNode("user_profile");
		
		wins = XmlUtils.GetIntAttr(node, "total_win", 0);
		losses = XmlUtils.GetIntAttr(node, "total_lose", 0);
		level = XmlUtils.GetIntAttr(node, "level", 0);
		currentStars = XmlUtils.GetIntAttr(node, "stars", 0);
		totalStars = XmlUtils.GetIntAttr(node, "total_stars", 0);
		avatar = XmlUtils.GetXmlAttr(node, "current_avatar", "Scout");
	}
	
	public int totalGames {
		get { return wins + losses; }
	}
	
	/// <summary>
	/// Returns a fraction, not a percent: 3 wins and 1 loss give 0.75. With no games it returns 0
	/// instead of dividing by zero.
	/// </summary>
	public float winPercentage {
		get {
			if (wins + losses == 0) {
				return 0;
			} else {
				return (float) wins / (float)(wins + losses);
			}
		}
	}
}
