/*
 * Logs a start, fetches the URL unless it is empty, logs the error or body, then destroys its
 * object.
 */
using System.Collections;
using UnityEngine;

public class TestingScript : MonoBehaviour
{
	public IEnumerator StartTestingSeq(string web)
	{
		Debug.Log("Testing started " + web);
		if (web != string.Empty) {
			WWW www = new WWW(web);
			yield return www;
			Debug.Log(www.error ?? www.text);
		}
		Destroy(gameObject);
	}
}
