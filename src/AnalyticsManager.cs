/*
 * Starts Unity Analytics with AppId in Awake, ahead of other scripts' Start.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class AnalyticsManager : MonoBehaviour
{

    public string AppId;

    void Awake()
    {
        UnityAnalytics.StartSDK(AppId);
    }
} 
