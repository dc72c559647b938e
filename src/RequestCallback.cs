/*
 * Waits on a WWW request from a throwaway GameObject that InitCallback creates, polling each
 * frame, then calls the fail callback with the error or the success callback with the response
 * text, and destroys the object either way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RequestCallback : MonoBehaviour {
    private WWW www;
    private onHttpRequestComplete OnSuccess;
    private onHttpRequestComplete OnFail;
    public static void InitCallback(WWW www, onHttpRequestComplete successCallback,onHttpRequestComplete failedCallback) {
        GameObject requestCb = new GameObject("RequestCallback");
        RequestCallback callback =  requestCb.AddComponent<RequestCallback>();
        callback.www = www;
        callback.OnSuccess = successCallback;
        callback.OnFail = failedCallback;
        callback.StartCoroutine("WaitForRequest");
    }
    private IEnumerator WaitForRequest()
    {
        while(!www.isDone) {
            yield return 0;
        }
        // On error the success callback never runs; either callback may be null.
        if (www.error != null) {
            Debug.Log(www.error);
            if (OnFail != null)
            {
                OnFail(www.error);
            }
            Destroy(gameObject);
            yield break;
        }
        if (OnSuccess != null)
        {
            OnSuccess(www.text);
        }
        Destroy(gameObject);

    }
}
