/*
 * One gambit card view. SetCard stores the name and level, fills the label, and loads the
 * grayscale image when count is zero or less or the card is unavailable. ToggleGambit passes the
 * name to selectGambitScript.AddGambit, then refreshes the highlight from IsGambitSelected, the
 * same query SetCard uses. ZoomCard hands the card and its level to the object named ZoomedCard.
 */
using UnityEngine;

public class GambitCard : GuiElement {
	public GuiImage EnabledTexture;
	public GuiImage highlightTexture;
	public GuiLabel cardName;
	int mAwardedLevel;
	GameObject target;
	string mCardName;

	public SelectGambitScript selectGambitScript;
	
	void ZoomCard() {
		GameObject.Find("ZoomedCard").GetComponent<SelectGambitZoomedCard>().SetCardAndZoom(this,mAwardedLevel);
	}
	
	/// <summary>
	/// selectGambitScript must be assigned before this call, because the highlight is read from it.
	/// </summary>
	public void SetCard(GameObject target, string cardName, int count, int awardedLevel, bool isAvailable) {
		mCardName=cardName;
		name=cardName;
		mAwardedLevel=awardedLevel;
		
		this.target=target;
		this.cardName.text=cardName;
		if (count<=0 || !isAvailable) {
			EnabledTexture.texture=Resources.Load("hires/"+cardName+"_grayscale") as Texture2D;
		}
		else {
			EnabledTexture.texture=Resources.Load("hires/"+cardName) as Texture2D;
		}
		highlightTexture.enabled=selectGambitScript.IsGambitSelected(cardName);
	}

	public void ToggleGambit() {
		selectGambitScript.AddGambit(mCardName);
		highlightTexture.enabled=selectGambitScript.IsGambitSelected(mCardName);
	}
}
