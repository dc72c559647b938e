/*
 * Each frame, ping-pongs the target's GUI color between color1 and color2, taking flashTime
 * seconds each way.
 */
using UnityEngine;

public class FlashingGuiElementScript : MonoBehaviour {
	public GuiElement target;
	public Color color1=Color.white;
	public Color color2=Color.blue;
	public float flashTime=1f;

	// Update is called once per frame
	void Update () {
		float f=Mathf.PingPong(Time.time,flashTime);
		target.GuiColor=Color.Lerp(color1,color2, f/flashTime);
	}
}
