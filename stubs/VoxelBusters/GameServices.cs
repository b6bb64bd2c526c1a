// Stand-in for VoxelBusters Native Plugins: game services with no sign-in service behind them
using System;

namespace VoxelBusters.NativePlugins
{
    public enum eLeaderboardTimeScope { ALL_TIME }

    public class GameServices
    {
        internal const string NotAvailable = "Game services are not available.";

        public LocalUser LocalUser { get; } = new LocalUser();

        /// <summary>
        /// Always false here, and every method below fails at once through its callback with
        /// NotAvailable, without reaching any platform game service.
        /// </summary>
        public bool IsAvailable() { return false; }

        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onCompletion) { onCompletion?.Invoke(NotAvailable); }

        public void ShowAchievementsUI(Action<string> onCompletion) { onCompletion?.Invoke(NotAvailable); }

        public Leaderboard CreateLeaderboardWithGlobalID(string globalID) { return new Leaderboard(); }

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion) { onCompletion?.Invoke(false, NotAvailable); }

        public void ReportProgressWithID(string achievementID, double progress, Action<bool, string> onCompletion) { onCompletion?.Invoke(false, NotAvailable); }
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get { return false; } }

        public void Authenticate(Action<bool, string> onCompletion) { onCompletion?.Invoke(false, GameServices.NotAvailable); }

        public void SignOut(Action<bool, string> onCompletion) { onCompletion?.Invoke(false, GameServices.NotAvailable); }
    }

    public class Leaderboard
    {
        public int MaxResults { get; set; }

        public void LoadPlayerCenteredScores(Action<Score[], Score, string> onCompletion) { onCompletion?.Invoke(new Score[0], null, GameServices.NotAvailable); }
    }

    public class Score
    {
        public string User { get; set; }
        public long Value { get; set; }
    }
}
