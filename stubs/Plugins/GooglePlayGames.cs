// Stand-in for the Google Play Games plug-in (sign-in and leaderboards) and the platform behind UnityEngine.Social:
// plain. Authenticate succeeds; ReportScore keeps the last score of each board in a public static and prints it;
// the leaderboard views print. Engine.OnReset clears the scores.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static Dictionary<string, long> Scores = new Dictionary<string, long>();
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        private PlayGamesLocalUser user = new PlayGamesLocalUser();

        static PlayGamesPlatform()
        {
            Engine.OnReset += () => Scores.Clear();
        }

        /// <summary>
        /// Empty here, while the real call builds the client from this configuration.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration pConfiguration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>
        /// Nothing is sent to a server here; the score only lands in Scores, and the callback
        /// always gets true.
        /// </summary>
        public void ReportScore(long pScore, string pBoard, Action<bool> pCallback)
        {
            Scores[pBoard] = pScore;
            Print("[Leaderboard] " + pBoard + ": score " + pScore + " posted");
            if (pCallback != null)
            {
                pCallback(true);
            }
        }

        public void ShowLeaderboardUI()
        {
            Print("[Leaderboard] all leaderboards shown");
        }

        public void ShowLeaderboardUI(string pBoard)
        {
            Print("[Leaderboard] " + pBoard + " shown");
        }

        private static void Print(string pText)
        {
            if (!Debug.Quiet)
            {
                Console.WriteLine(pText);
            }
        }

        private class PlayGamesLocalUser : ILocalUser
        {
            /// <summary>
            /// Sign-in always succeeds here, with no account or sign-in screen.
            /// </summary>
            public void Authenticate(Action<bool> pCallback)
            {
                if (pCallback != null)
                {
                    pCallback(true);
                }
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
