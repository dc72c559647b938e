/*
 * Holds the earned card's image and a cancel plane; DismissZoom hides both, and CardDef starts as
 * the Scout definition.
 */
using UnityEngine;

public class MissionIntroCardScript : MonoBehaviour {
    public GuiImage cardImage;          // Image of card that player earned
    public GuiButton cancelPlane;

    public GameCardDef CardDef = CardDefs.Instance.GetDef ("Scout");

    public void ViewCard()
    {
    }

    public void DismissZoom()
    {
        cardImage.enabled = false;
        cancelPlane.enabled = false;
    }
}
