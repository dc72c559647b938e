/*
 * Shows an enlarged copy of a gambit card. SetCardAndZoom starts the image at the card's on-screen
 * rect and tweens it over 0.2 s to the rect the image had at Start. UnzoomCard tweens it back and
 * hides the image only once that tween completes.
 */
using Holoville.HOTween;
using UnityEngine;

public class SelectGambitZoomedCard : MonoBehaviour
{
    public GuiImage image;
    public GuiButton button;
    public GuiLabel awardedLabel;

    private GambitCard zoomedCard;
    private Rect zoomedRect;

    // Use this for initialization
    void Start()
    {
        zoomedRect = image.location;

        image.enabled = false;
        button.enabled = false;
        awardedLabel.enabled = false;
    }

    public void SetCardAndZoom(GambitCard gambitCard, int awardedLevel)
    {
        button.enabled = true;
        image.enabled = true;
        awardedLabel.enabled = true;

        image.location = gambitCard.EnabledTexture.ParentScaledLocation;
        image.texture = gambitCard.EnabledTexture.texture;
        HOTween.To(image, .2f, "location", zoomedRect);

        awardedLabel.text = string.Format("Awarded on Mission " + awardedLevel);

        zoomedCard = gambitCard;
    }

    /// <summary>
    /// Relies on zoomedCard having been set by SetCardAndZoom; the button and label hide at once,
    /// while the image hides in OnUnzoomCompleted.
    /// </summary>
    void UnzoomCard()
    {
        HOTween.To(image, .2f, new TweenParms()
                                   .Prop("location", zoomedCard.EnabledTexture.ParentScaledLocation)
                                   .OnComplete(OnUnzoomCompleted));

        button.enabled = false;
        awardedLabel.enabled = false;

        zoomedCard = null;
    }

    void OnUnzoomCompleted()
    {
        image.enabled = false;
    }
}
