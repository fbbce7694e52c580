// Stand-in for the Facebook SDK's app events: logs each event and keeps it in FB.LoggedEvents.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static readonly List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)> LoggedEvents =
            new List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)>();

        public static void Init()
        {
            Debug.Log("FB.Init");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // Events go only into LoggedEvents and the log; the real SDK sends them to Facebook.
            LoggedEvents.Add((logEvent, valueToSum, parameters));
            string line = "FB.LogAppEvent: " + logEvent + ", valueToSum=" + valueToSum;
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    line += ", " + parameter.Key + "=" + parameter.Value;
                }
            }
            Debug.Log(line);
        }
    }
}
