using UnityEngine;

/// <summary>
/// The game's analytics tracker: screens, events and timings. In its plain form each hit is
/// written to the log.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    public void LogScreen(string screenName)
    {
        Debug.Log("Analytics screen: " + screenName);
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log("Analytics event: " + category + " | " + action + " | " + label + " | " + value);
    }

    public void LogTiming(string category, long interval, string name, string label)
    {
        Debug.Log("Analytics timing: " + category + " | " + interval + " | " + name + " | " + label);
    }
}
