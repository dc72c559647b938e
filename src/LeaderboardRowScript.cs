/*
 * Fills one leaderboard row's labels and avatar image from strings, loading the avatar texture by
 * name from the Resources avatar folder.
 */
using UnityEngine;
using UnityExtensions;

public class LeaderboardRowScript : MonoBehaviour
{
	public GuiLabel rankLabel;
	public GuiImage avatarImage;
	public GuiLabel nameLabel;
	public GuiLabel levelLabel;
	public GuiLabel starsLabel;

	public void SetRow(string rank, string avatar, string name, string level, string stars, string totalStars)
	{
		rankLabel.text = rank;
		avatarImage.texture = (Resources.Load("avatar/" + avatar) as Texture2D).ToGuiTexture();
		nameLabel.text = name;
		levelLabel.text = level;
		// Shown as earned over total, e.g. "12 / 30".
		starsLabel.text = stars + " / " + totalStars;
	}
}
