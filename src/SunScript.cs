/*
 * Moves the object over timing seconds from its start position plus v1 to its start position plus
 * v2, then removes this component.
 */
using UnityEngine;

public class SunScript : MonoBehaviour {

    private Vector3 mStartPos;
    private float mStartTime;
    public Vector3 v1;
    public Vector3 v2;
    public float timing;
	// Use this for initialization
	void Start () {
        mStartPos = transform.position;
        mStartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
      float progress =  (Time.time - mStartTime) / timing;
        // At progress 0 the object is already at start plus v1, so a nonzero v1 moves it on the
        // first frame.
        transform.position = mStartPos + Vector3.Lerp(v1,v2,progress);
        if (progress >= 1)
        {
            Destroy(this);
        }
	}
}
