/*
 * Text alignment, a text-field filter that returns replacement text, and screens drawn at an
 * animation time.
 */
using UnityEngine;

public enum GuiFixedTextAlignEnum {
	Left,
	Center,
	Right
}

public delegate string GuiTextFieldFilter(GuiTextField f, string s);

public interface IGuiScreen {

	void OnGui(float animTime);
}
