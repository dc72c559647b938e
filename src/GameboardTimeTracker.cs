/*
 * Measures time spent on the gameboard and reports it through telemetry, tagged with the UI mode,
 * when the object is disabled or the app pauses.
 */
using UnityEngine;

public class GameboardTimeTracker : MonoBehaviour {
    [System.NonSerialized]
    private float mStartTime;
    public float minTime = 5.0f;
    
    


	// Use this for initialization
	void Start () {
        mStartTime = Time.time;
	}

    public void SendTime()
    {
        var timeElapsed = Time.time - mStartTime;
        // A stretch of minTime or less is not sent and the clock keeps running, so with minTime 5
        // a 3 s stretch folds into the next report.
        if (timeElapsed > minTime)
        {
            var ui = FindObjectOfType<AppUi>();
            Telemetry.Instance.TrackGameboardTime(ui.UiMode.ToString(), timeElapsed);
            mStartTime = Time.time;
        }
        
    }

    void OnDisable()
    {
        try
        {
            SendTime();
        }
        catch (System.Exception)
        {}
    }

   

    void OnApplicationPause(bool ispaused)
    {
        if(ispaused)
        {
            SendTime();
        }
        else
        {
            // Resuming restarts the clock, so paused time is not counted.
            mStartTime = Time.time;
        }
    }
}
