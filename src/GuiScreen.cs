/*
 * Holds an OnGui method that takes an animation time and does nothing.
 */
using UnityEngine;

public class GuiScreen {

	public void OnGui( float animTime )
	{
	}
}
