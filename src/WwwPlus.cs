/*
 * Wraps a Unity WWW request with retries and an optional timeout. The request only advances when
 * polled, so the owner must call PeriodicUpdate regularly until isDone.
 */
using System.Net.Sockets;

using UnityEngine;




public delegate void WwwPlusCompleteDelegate();

public class WwwPlus {

	WWW mWww;
	
	string mUrl;
	WWWForm mForm;

	public int retryCount;
	public int failureCount = 0;
	private float mNextRetry = -1;
	
	private float TimeoutSecs = -1;
	private float mTimeoutTime;
	
	public WwwPlus(string url,WWWForm form)
	{
		mUrl = url;
		mForm = form;
		StartDownload();
		mDone = false;
		mError = null;
	}
	
	void StartDownload()
	{
		// When TimeoutSecs is not positive, the timeout time is -1, which turns the timeout branch
		// off.
		mTimeoutTime = TimeoutSecs > 0 ? Time.time + TimeoutSecs : -1;
		mWww = new WWW(mUrl,mForm);
	}

	void Fail(string error)
	{
		mWww = null;
		failureCount += 1;
		
		// A retryCount of 0 makes this failure final, a negative count retries forever, and a
		// positive count is reduced by one. The retry delay is failureCount squared in seconds,
		// capped at 10: 1, 4, 9, 10.
		if (retryCount == 0) {
			mNextRetry = -1;
			mDone = true;
			mError = error;
		} else {
			mNextRetry = Time.time + Mathf.Min(10,failureCount * failureCount * 1);
			retryCount = retryCount < 0 ? retryCount : retryCount - 1;
			Debug.Log(string.Format("Failed {0} next={1} failureCount={2} retryCount={3}",mUrl,mNextRetry - Time.time,failureCount,retryCount));
		}
	}
	
	public void PeriodicUpdate()
	{
		
		
		if (mDone)
			return;
		
		if (mWww != null && mWww.isDone && mWww.error == null) {
			mDone = true;
			mWww = null;
		} else if (mWww == null && Time.time >= mNextRetry) {
			StartDownload();
		} else if (mWww != null && mWww.isDone && mWww.error != null) {
			Fail(mWww.error);
		}
		else if (mTimeoutTime > 0 && mWww != null && !mWww.isDone && Time.time > mTimeoutTime) {
			Fail("Request Timeout");
		}
			
	}
	
	
	
	bool mDone;
	string mError;
	
	public bool isDone {  get { return mDone; }  }
	public bool isError {  get { return mError != null; }  }
	
	public WwwPlusCompleteDelegate OnCompleteDelegate;

}
