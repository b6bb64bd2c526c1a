using System;

public class StatsState : State
{
    [Serializable]
    public class LevelLeaderboardLocalisationMap
    {
        public LevelLeaderboard leaderboard;
        public string localisationKey;
    }
}
