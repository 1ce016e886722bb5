// Stand-in for the Google Play Games plugin (a sign-in service, plain): Activate makes it
// Social.Active; its local user signs in half a second later and out at once; ReportScore keeps the
// best score per leaderboard; ShowLeaderboardUI prints that leaderboard's scores.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        static PlayGamesPlatform instance;
        readonly Dictionary<string, long> best = new Dictionary<string, long>();
        bool signedIn;

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return signedIn; } }

        /// <summary>Signs in half a second later, as the service answers after a while.</summary>
        public void Authenticate(Action<bool> callback)
        {
            var go = new GameObject("[PlayGames]");
            go.AddComponent<SignInAnswer>().StartCoroutine(Answer(go, callback));
        }

        IEnumerator Answer(GameObject go, Action<bool> callback)
        {
            yield return new WaitForSeconds(0.5f);
            signedIn = true;
            UnityEngine.Object.Destroy(go);
            callback(true);
        }

        public void SignOut() { signedIn = false; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long old;
            if (signedIn && (!best.TryGetValue(board, out old) || score > old)) best[board] = score;
            callback(signedIn);
        }

        public void ShowLeaderboardUI(string board)
        {
            long score;
            Console.WriteLine("Leaderboard " + board + ":");
            if (best.TryGetValue(board, out score)) Console.WriteLine("  1. Player " + score);
            else Console.WriteLine("  no scores yet");
        }

        class SignInAnswer : MonoBehaviour { }
    }
}
