// Stand-in for the engine's social API (Social, ISocialPlatform, ILocalUser): the local user signs
// in through the active platform, reported scores are kept per board, and the board UI prints them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    /// <summary>The platform in use until another is activated: scores kept on this machine.</summary>
    public class LocalPlatform : ISocialPlatform, ILocalUser
    {
        protected readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();
        public bool authenticated { get; protected set; }
        public ILocalUser localUser => this;

        public virtual void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!authenticated)
            {
                callback(false);
                return;
            }
            if (!boards.ContainsKey(board)) boards[board] = new List<long>();
            boards[board].Add(score);
            callback(true);
        }

        public IReadOnlyList<long> Scores(string board) => boards.TryGetValue(board, out var s) ? s.OrderByDescending(x => x).ToList() : new List<long>();

        public void ShowLeaderboardUI()
        {
            Debug.Log("[leaderboards] " + boards.Count + " board(s)");
            foreach (string board in boards.Keys) ShowBoard(board);
        }

        protected void ShowBoard(string board) => Debug.Log("[leaderboard " + board + "] " + string.Join(", ", Scores(board)));
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get => active ?? (active = new LocalPlatform());
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
