// Stand-in for UnityEngine.Cloud.Analytics (Unity Analytics service not available here): each event is written to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
    /// <summary>
    /// Unity's AnalyticsResult also has failure values such as NotInitialized, but every call here
    /// returns Ok.
    /// </summary>
    public enum AnalyticsResult { Ok }

    public static class UnityAnalytics
    {
        public static AnalyticsResult StartSDK(string appId)
        {
            Debug.Log("Analytics start " + appId);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics event " + customEventName + " " + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            Debug.Log("Analytics transaction " + productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }
    }
}
