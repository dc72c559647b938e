/*
 * Spins its object every frame by planetRotation, in degrees per second per axis; (0, 30, 0) turns
 * 30° about Y each second.
 */
using UnityEngine;

public class SU_Planet : MonoBehaviour {
	public Vector3 planetRotation;
	private Transform _cacheTransform;
	// Use this for initialization
	void Start () {
		_cacheTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
	    if(_cacheTransform !=null)
		{
			_cacheTransform.Rotate(planetRotation * Time.deltaTime);
		}
	}
}
