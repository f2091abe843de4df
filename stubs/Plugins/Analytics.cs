// Stand-in for Google Universal Analytics (not the real one): each event hit is written to the
// device log as one line and sent nowhere.
using UnityEngine;

public static class Analytics
{
    public static readonly GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}

public class GoogleUniversalAnalytics
{
    public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
    {
        string line = "[Analytics] " + eventCategory + " / " + eventAction;
        if (eventLabel != null)
        {
            line += " / " + eventLabel;
        }
        Debug.Log(line);
    }
}
