// Stand-in for the AppsFlyer analytics SDK: each call logs what would be sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("[analytics] key " + key);
    }

    public static void setAppID(string appId)
    {
        Debug.Log("[analytics] app id " + appId);
    }

    public static void init(string key, string callbackObject)
    {
        Debug.Log("[analytics] init " + key + " callbacks to " + callbackObject);
    }

    /// <summary>Logs the event name and, when given, its values ("[analytics] event 1-2").</summary>
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string line = "[analytics] event " + eventName;
        if (eventValues != null && eventValues.Count > 0)
        {
            line += " {" + string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
        }
        Debug.Log(line);
    }
}
