/*
 * Label that types TargetText out at charsPerSec, holds the full text for staticTimeSecs, then
 * starts over, with a blinking end character.
 */
using UnityEngine;

public class GuiSlowTypeLabel : GuiLabel {

    public string TargetText = "Lorem ipsum dolor sit amet, consectetuer adipiscing elit, sed diam nonummy nibh euismod tincidunt ut laoreet dolore magna aliquam erat volutpat. ";
    public float charsPerSec = 10;
    public string termChar = "_";
    public float staticTimeSecs = 10;

    float mStartTime;

	// Use this for initialization
	void Start () {
        mStartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
        if (TargetText.Length == 0)
        {
            text = string.Empty;
            return;
        }
        // Example: 20 characters at 10 per second take 2 s; with 10 s of hold, the cycle is 12 s,
        // and 1 s in shows the first 10 characters.
        float typeTime = TargetText.Length / charsPerSec;
        float totalTime = typeTime + staticTimeSecs;
        float t = Mathf.Repeat(Time.time - mStartTime, totalTime);

        // PingPong over 0.2 repeats every 0.4 s, so the end character shows for 0.2 s and hides
        // for 0.2 s.
        bool showt = Mathf.PingPong(Time.time - mStartTime, 0.2f) >= 0.1f;
        
        if (t > typeTime)
        {
            text = TargetText + (showt?termChar:string.Empty);
        }
        else
        {
            text = TargetText.Substring(0, (int)((t / typeTime) * TargetText.Length)) + (showt?termChar:string.Empty);
        }
	}
}
