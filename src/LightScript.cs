/*
 * Fades the light from startIntensity to endIntensity over timing seconds, then removes this
 * component, so the light stays at its final value.
 */
using UnityEngine;

public class LightScript : MonoBehaviour {

    public float startIntensity;
    public float endIntensity;
    public float timing;
 
    private float mStartTime;
	// Use this for initialization
	void Start () {
        mStartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
      // With timing 2, progress is 0.5 after 1 s and the intensity sits halfway.
      float progress =  (Time.time - mStartTime) / timing;
      this.gameObject.light.intensity = Mathf.Lerp(startIntensity, endIntensity, progress);
      if (progress >= 1)
      {
          Destroy(this);    
      }
	}
}
