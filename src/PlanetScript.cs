/*
 * Spins the object each frame by RotateVector degrees per second about its local axes.
 */
using UnityEngine;

public class PlanetScript : MonoBehaviour {

    public Vector3 RotateVector;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(Time.deltaTime * RotateVector);
        
	}
}
