/*
 * Shows one avatar entry. Setting avatar to null hides the object. Otherwise it loads the avatar
 * image by name and styles the button frame as locked, selected or available. The label shows the
 * avatar's text when it is locked and its name otherwise. The lock icon shows only for a locked
 * avatar.
 */
using UnityEngine;
using UnityExtensions;

public class GuiAvatar : GuiElement {
	public string lockedButtonStyleName="graybutton_frameonly";
	public string availableButtonStyleName="bluebutton_frameonly";
	public string selectedButtonStyleName="redbutton_frameonly";
	public GuiImage avatarImage;
	public GuiLabel avatarText;
	public GuiButton avatarButton;
	public GuiImage lockImage;
	private Avatar a;
	
	public Avatar avatar {
		get {
			return a;
		}
		set {
			a=value;
			if (a==null) {
				gameObject.SetActive(false);
			}
			else {
				gameObject.SetActive(true);
				avatarImage.texture=(Resources.Load("avatar/"+a.name) as Texture2D).ToGuiTexture();
				if (a.isLocked) {
					avatarButton.guiStyleName=lockedButtonStyleName;
					avatarText.text=a.text;
				}
				else {
					if (a.isSelected) {
						avatarButton.guiStyleName=selectedButtonStyleName;
					}
					else {
						avatarButton.guiStyleName=availableButtonStyleName;
					}
					avatarText.text=a.name;
				}
			}
			lockImage.enabled=(a!=null && a.isLocked);
		}
	}

}
