// Stand-in for Google Analytics for Unity (global namespace): screen views are kept in GoogleAnalyticsV4.Screens.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    // Stand-in only: the screen names logged, in order.
    public static readonly List<string> Screens = new List<string>();

    static GoogleAnalyticsV4()
    {
        Engine.Resetting += Screens.Clear;
    }

    public void LogScreen(AppViewHitBuilder builder) => Screens.Add(builder.GetScreenName());
}

public class AppViewHitBuilder
{
    string screenName;

    public AppViewHitBuilder SetScreenName(string screenName)
    {
        this.screenName = screenName;
        return this;
    }

    public string GetScreenName() => screenName;
}
