/// <summary>
/// One player's numbers for the multiplayer HUD.
/// </summary>
public class MultiplayerData
{
    public int PlayerID;
    public bool ScoreChanged;
    public string ScoreChange;
    public string GameModeScore;
}
