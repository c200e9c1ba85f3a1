// Stand-in for Unity Ads (UnityEngine.Advertisements): shows no ad; a shown placement finishes at once,
// or fails when ADS_NO_FILL=1.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        static Advertisement()
        {
            Engine.Resetting += () => initialized = false;
        }

        public static void Initialize(string gameId) => initialized = true;

        public static bool IsReady(string placementId) =>
            initialized && Environment.GetEnvironmentVariable("ADS_NO_FILL") != "1";

        public static void Show(string placementId, ShowOptions showOptions) =>
            showOptions?.resultCallback?.Invoke(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
    }
}
