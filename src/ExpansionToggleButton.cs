/*
 * Toggle button holding image and label references for its on and off states.
 */
using UnityEngine;

public class ExpansionToggleButton : GuiToggleButton {
	public GuiImage onImage;
	public GuiImage offImage;
	public GuiLabel onLabel;
	public GuiLabel offLabel;
}
