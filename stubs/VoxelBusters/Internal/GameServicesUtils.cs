// Stand-in for VoxelBusters Native Plugins: the map from global leaderboard/achievement ids to platform ids (identity here)
namespace VoxelBusters.NativePlugins.Internal
{
    public static class GameServicesUtils
    {
        public static string GetLeaderboardID(string globalID) { return globalID; }

        public static string GetAchievementID(string globalID) { return globalID; }
    }
}
