/*
 * Shakes the camera's GameObject in a coroutine, then restores its pose. Each step applies a
 * random position and rotation offset around the starting pose, and the offsets are damped near
 * the end.
 */
using UnityEngine;
using System.Collections;

public class CameraScript : MonoBehaviour {
	public float ShakeDuration = 1;
	public float ShakeTranslateMagnitude = 0.5f;
	public float ShakeRotateMagnitude = 0.5f;
	
	// Use this for initialization
	void Start () {	
	}
	
	/// <summary>
	/// Each axis is uniform in the range from -mag*damp to mag*damp.
	/// </summary>
	Vector3 rand(float mag, float damp) {
		return new Vector3((Random.value * 2 - 1) * mag * damp, (Random.value * 2 - 1) * mag * damp, (Random.value * 2 - 1) * mag * damp);
	}
	
	IEnumerator Shake() {
		float elapsed = 0;
		
		var camera = gameObject;
		var originalCamPos = camera.transform.position;
		var originalCamRot = camera.transform.rotation;
		
		while (elapsed < ShakeDuration) {
			elapsed += Time.deltaTime;
			
			float percentComplete = elapsed / ShakeDuration;
			// Stays 1 for the first 75% of the duration, then falls linearly to 0; at 87.5% it is
			// 1 - (3.5 - 3) = 0.5.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
				
			camera.transform.position = originalCamPos + rand(ShakeTranslateMagnitude, damper);
			// Rotation is reset before Rotate so offsets do not pile up between steps.
			camera.transform.rotation = originalCamRot;
			camera.transform.Rotate(rand(ShakeRotateMagnitude, damper));

			yield return new WaitForSeconds(0.03f);
		}
		
		camera.transform.position = originalCamPos;
		camera.transform.rotation = originalCamRot;
	}

    public void StartCameraShake()
    {
        StartCoroutine(Shake());
    }
}
