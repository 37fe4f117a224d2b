// Stand-in for the games-services SDK (GooglePlayGames): a social platform whose sign-in always
// succeeds, which keeps reported scores per board and prints boards instead of showing them.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : LocalPlatform
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public override void Authenticate(Action<bool> callback)
        {
            if (DebugLogEnabled) Debug.Log("[games services] signed in");
            base.Authenticate(callback);
        }

        public void ShowLeaderboardUI(string board) => ShowBoard(board);

        public void SignOut()
        {
            authenticated = false;
            if (DebugLogEnabled) Debug.Log("[games services] signed out");
        }
    }
}
