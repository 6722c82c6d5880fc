// Stand-in for Google Play Games services (GooglePlayGames), a sign-in service: Activate makes it the
// social platform, the local player signs in, and reported scores and achievements are kept and printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly HashSet<string> achievements = new HashSet<string>();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance ?? (instance = new PlayGamesPlatform());
            return instance;
        }

        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Here sign-in always succeeds at once, with no prompt, unlike Google Play Games,
            // where it can fail or be cancelled and the callback comes later.
            authenticated = true;
            Debug.Log("Play Games: signed in as Player");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            scores[board] = scores.TryGetValue(board, out best) ? Math.Max(best, score) : score;
            Debug.Log("Play Games: score " + score + " reported to " + board);
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress >= 100.0) achievements.Add(achievementID);
            Debug.Log("Play Games: achievement " + achievementID + " at " + progress + "%");
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games: leaderboard");
            foreach (KeyValuePair<string, long> score in scores) Debug.Log("  " + score.Key + ": Player " + score.Value);
        }
    }
}
