using System;

/// <summary>
/// Scores of the run and the bests. A level's highscore is its leaderboard's local best kept by
/// GameServices, or for a level without a leaderboard its own local score; multiplayer highscores
/// are kept per level. All are saved through PlayerData. Jumps made while a session runs count for
/// the height and airtime bests.
/// </summary>
public class Score : Singleton<Score>
{
	public class LevelLeaderboardData
	{
		/// <summary>
		/// The last finished run's score on the level, 0 if that run was on another level.
		/// </summary>
		public float SessionScore;
		public float Score;
	}

	private GameServices gameServices;
	private bool inSession;
	private LevelName sessionLevel;
	private float sessionScore;

	/// <summary>
	/// Made with the stored local bests loaded.
	/// </summary>
	public GameServices GameServices
	{
		get
		{
			if (gameServices == null)
			{
				gameServices = new GameServices();
				gameServices.LoadLocal();
			}
			return gameServices;
		}
	}

	private void Start()
	{
		GameServices.Authenticate();
	}

	public static LevelLeaderboard LevelToLeaderboard(LevelName level)
	{
		LevelLeaderboard leaderboard;
		return Enum.TryParse(level.ToString(), out leaderboard) ? leaderboard : LevelLeaderboard.None;
	}

	public static LevelName LeaderboardToLevel(LevelLeaderboard leaderboard)
	{
		LevelName level;
		return Enum.TryParse(leaderboard.ToString(), out level) ? level : LevelName.None;
	}

	/// <summary>
	/// Called on every start of driving, also when play resumes from pause, so the run carries on.
	/// </summary>
	public void StartSession()
	{
		inSession = true;
	}

	/// <summary>
	/// Stores the bests reached so far.
	/// </summary>
	public void StopSession()
	{
		inSession = false;
		GameServices.SaveLocal();
	}

	public void ReportJumpHeightAndDuration(float height, float seconds)
	{
		if (!inSession)
		{
			return;
		}
		GameServices.PostToStatLeaderboard(height, StatLeaderboard.Height);
		GameServices.PostToStatLeaderboard(seconds, StatLeaderboard.Airtime);
	}

	/// <summary>
	/// Takes the ended run's score from the first car, for the selected level.
	/// </summary>
	public void CalculateFinalScores()
	{
		sessionLevel = PlayerData.SelectedLevel;
		sessionScore = Singleton<Car>.Instance.GetVehicleParent(0).StuntDetect.TotalScore;
	}

	/// <summary>
	/// The run's score goes to its level's leaderboard, which keeps the higher of it and the best,
	/// and the bests are stored. A level without a leaderboard keeps its best under its own name.
	/// </summary>
	public void SetHighscores()
	{
		LevelLeaderboard leaderboard = LevelToLeaderboard(sessionLevel);
		if (leaderboard != LevelLeaderboard.None)
		{
			GameServices.PostToLevelLeaderboard(sessionScore, leaderboard);
		}
		else if (sessionScore > PlayerData.GetLocalScore(sessionLevel.ToString()))
		{
			PlayerData.SetLocalScore(sessionLevel.ToString(), sessionScore);
		}
		GameServices.SaveLocal();
	}

	public LevelLeaderboardData GetLevelLeaderboardData(LevelName level)
	{
		LevelLeaderboardData data = new LevelLeaderboardData();
		data.SessionScore = level == sessionLevel ? sessionScore : 0f;
		LevelLeaderboard leaderboard = LevelToLeaderboard(level);
		data.Score = leaderboard != LevelLeaderboard.None ? GameServices.GetLocalHighscore(leaderboard) : PlayerData.GetLocalScore(level.ToString());
		return data;
	}

	public float GetMultiplayerHighscore(LevelName level)
	{
		return PlayerData.GetFloat(PlayerData.Keys.MULTIPLAYER_SCORE_PREFIX + level, 0f);
	}

	/// <summary>
	/// Kept only when higher than the level's multiplayer best.
	/// </summary>
	public void SetMultiplayerHighscore(LevelName level, float score)
	{
		if (score > GetMultiplayerHighscore(level))
		{
			PlayerData.SetFloat(PlayerData.Keys.MULTIPLAYER_SCORE_PREFIX + level, score);
		}
	}
}
