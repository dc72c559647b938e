/*
 * Holds yes and no buttons and a label, and shows or hides its own GameObject.
 */
using UnityEngine;

public class DialogBoxScript : MonoBehaviour 
{

  public GuiButton yesBtn;
  public GuiButton noBtn;
  public GuiLabel label;

  public delegate void Handler();

  public void Show()
  {
    this.gameObject.SetActive(true);
  }

  public void Hide()
  {
    this.gameObject.SetActive(false);
  }
}
