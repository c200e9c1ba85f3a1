// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, static API): no server, so a fetch fails and the
// active values are the in-app defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Throttled, Error }

    public struct ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
    }

    public struct ConfigSettings
    {
        public bool IsDeveloperMode { get; set; }
    }

    public struct ConfigValue
    {
        readonly string text;
        internal ConfigValue(string text) { this.text = text; }

        public string StringValue => text ?? "";
        public long LongValue => text == null ? 0 : long.Parse(text, CultureInfo.InvariantCulture);
        public bool BooleanValue
        {
            get
            {
                switch ((text ?? "").ToLowerInvariant())
                {
                    case "1": case "true": case "t": case "yes": case "y": case "on": return true;
                    default: return false;
                }
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> active = new Dictionary<string, string>();

        public static ConfigSettings Settings { get; set; }
        public static ConfigInfo Info { get; private set; }

        static FirebaseRemoteConfig()
        {
            Clear();
            Engine.Resetting += Clear;
        }

        static void Clear()
        {
            active.Clear();
            Settings = default;
            Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            active.Clear();
            foreach (var pair in defaults)
                active[pair.Key] = pair.Value is bool b ? (b ? "true" : "false") : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cacheExpiration argument is ignored and no server is contacted. Every call records a
        /// failed fetch with reason Error, whereas Firebase fetches from its backend and can
        /// succeed or report Throttled.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Failure, LastFetchFailureReason = FetchFailureReason.Error };
            return Task.CompletedTask;
        }

        // Nothing was ever fetched, so there is nothing to activate.
        public static bool ActivateFetched() => false;

        public static ConfigValue GetValue(string key) => new ConfigValue(active.TryGetValue(key, out string v) ? v : null);
    }
}
