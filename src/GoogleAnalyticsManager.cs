/*
 * Starts Google Analytics tracking in Awake; Start then sends an app-start timing and sets the
 * screen key to the main screen.
 */
using UnityEngine;
using SA.Common.Pattern;
public class GoogleAnalyticsManager : MonoBehaviour
{
    void Awake()
    {
        Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();
    }

    // Use this for initialization
    void Start()
    {
        // Time.time counts seconds since start; the cast to long drops the fraction.
        Singleton<AndroidGoogleAnalytics>.Instance.SendTiming("App Started", (long)Time.time);
        Singleton<AndroidGoogleAnalytics>.Instance.SetKey("SCREEN", "MAIN");
    }
}
