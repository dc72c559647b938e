/*
 * Shows the won card's high-resolution image from Resources with an "Earned" label; Ok returns to
 * the main menu.
 */
using UnityEngine;

public class EndGameScreen : MonoBehaviour {
	public GuiImage wonCard;
	public GuiLabel rewardsLabel;

	public void SetWonCard(string cardName , int count) {
		wonCard.texture=(Texture2D)Resources.Load("hires/"+cardName);
		rewardsLabel.text="Earned "+cardName;
	}
	
	void Ok() {
		GameObject.FindObjectOfType<AppUi>().BackToMainMenu();
	}
}
