/*
 * Initializes the Facebook SDK at start and sends named app events to it, each tagged with the
 * current level, AdManager's interstitial interval, time since startup and the saved total seconds
 * played.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance;

    private void Start()
    {
        FB.Init();
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// valueToSum defaults to null, while value defaults to 0 and is sent inside the parameters.
    /// </summary>
    public void LogEvent(string name, float? valueToSum = null, float? value = 0, string message = "")
    {
        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams["Value"] = value;
        eventParams["Message"] = message;
        eventParams["Level"] = AppManager.Instance.currentLevel;
        eventParams["Time Between Ads"] = AdManager.Instance.timeBetweenInterstitials;
        eventParams["Time In App"] = Time.realtimeSinceStartup;
        eventParams["Total Seconds Played"] = PlayerPrefs.GetFloat("TotalSecondsPlayed");

        FB.LogAppEvent(name, valueToSum, eventParams);
    }
}
