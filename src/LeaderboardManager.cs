/*
 * Reports and reads scores of the single board BOARD_ID through Unity's Social API. ReportScore
 * and LoadScore go through WhenSignedIn, which runs them at once if the sign-in result is known
 * and otherwise chains them on pending. The sign-in callback then runs them in the order they were
 * queued. After a failed sign-in, reports are dropped and loads give null; ShowUI calls Social
 * directly without waiting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The campaign leaderboard on the platform's board service (Social). Signs the player in once,
/// on creation; the calls made before that finishes wait for it.
/// </summary>
public class LeaderboardManager : Singleton<LeaderboardManager>
{
    const string BOARD_ID = "campaign";
    const int TOP_COUNT = 10;

    /// <summary>
    /// Null while sign-in runs, then its result, which ReportScore and LoadScore check before using
    /// Social.
    /// </summary>
    private bool? authenticated;
    private Action pending;

    public override void OnCreated()
    {
        base.OnCreated();
        Social.localUser.Authenticate((bool success) =>
        {
            authenticated = success;
            if (!success) Debug.LogWarning("Leaderboard sign-in failed");
            // Taken and cleared before running, so each queued call runs once; authenticated is
            // set first, so calls made from inside them run at once.
            Action calls = pending;
            pending = null;
            if (calls != null) calls();
        });
    }

    public void ReportScore(long score)
    {
        WhenSignedIn(() =>
        {
            if (authenticated != true) return;
            Social.ReportScore(score, BOARD_ID, (bool success) =>
            {
                if (!success) Debug.LogWarning("Leaderboard report failed");
            });
        });
    }

    /// <summary>
    /// The top players, plus the player's own entry when it ranks lower; null when it fails.
    /// </summary>
    public void LoadScore(Action<TopPlayer[]> callback)
    {
        WhenSignedIn(() =>
        {
            if (authenticated != true)
            {
                callback(null);
                return;
            }
            Social.LoadScores(BOARD_ID, (IScore[] scores) =>
            {
                if (scores == null)
                {
                    callback(null);
                    return;
                }
                string me = Social.localUser.id;
                List<TopPlayer> players = new List<TopPlayer>();
                foreach (IScore score in scores)
                {
                    bool isMe = score.userID == me;
                    // Keeps ranks 1 to 10 plus the player's own entry at any rank; with the player
                    // at rank 25, up to 11 entries remain, the player's last.
                    if (score.rank > TOP_COUNT && !isMe) continue;
                    players.Add(new TopPlayer
                    {
                        name = isMe ? Social.localUser.userName : score.userID,
                        score = score.value,
                        rank = score.rank,
                        isCurrentPlayer = isMe
                    });
                }
                players.Sort((a, b) => a.rank.CompareTo(b.rank));
                callback(players.ToArray());
            });
        });
    }

    public void ShowUI()
    {
        Social.ShowLeaderboardUI();
    }

    private void WhenSignedIn(Action call)
    {
        // Before the answer, calls are added to the multicast delegate pending.
        if (authenticated.HasValue) call();
        else pending += call;
    }
}
