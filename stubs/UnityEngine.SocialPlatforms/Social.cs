// Stand-in for the leaderboard service (UnityEngine.Social, UnityEngine.SocialPlatforms): one local board, no UI.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
        string formattedValue { get; }
    }

    internal sealed class LocalUser : ILocalUser
    {
        public string id => "local";
        public string userName => "Player";
        public bool authenticated { get; set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
    }

    internal sealed class Score : IScore
    {
        public string userID { get; set; }
        public long value { get; set; }
        public int rank { get; set; }
        public string formattedValue => value.ToString();
    }
}

namespace UnityEngine
{
    // One board whatever its id: the best score per user. Other players (Social.AddScore) use their name as userID.
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        static Social()
        {
            Engine.Resetting += () => { best.Clear(); user.authenticated = false; LeaderboardShown = false; };
        }

        public static ILocalUser localUser => user;
        // Stand-in only: set by ShowLeaderboardUI.
        public static bool LeaderboardShown { get; private set; }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) Keep(user.id, score);
            callback?.Invoke(user.authenticated);
        }

        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            int rank = 0;
            callback?.Invoke(best.OrderByDescending(e => e.Value)
                .Select(e => (IScore)new Score { userID = e.Key, value = e.Value, rank = ++rank }).ToArray());
        }

        public static void ShowLeaderboardUI() { LeaderboardShown = true; }

        // Stand-in only: another player's entry (host and tests).
        public static void AddScore(string userName, long score) => Keep(userName, score);

        static void Keep(string id, long score) { if (!best.TryGetValue(id, out long b) || score > b) best[id] = score; }
    }
}
