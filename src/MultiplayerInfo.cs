/*
 * Maps a player index to a colour, a colour name for rich text, and two camera layers. Index
 * clamps negatives to 0, so -1 gets the same results as player 0; the tables hold four players,
 * indices 0 to 3.
 */
using UnityEngine;

/// <summary>
/// Per-player colour and camera layers; player -1 (single player) counts as player 0.
/// </summary>
public static class MultiplayerInfo
{
    /// <summary>
    /// Player layers run 20 to 23 for players 0 to 3, and the excluding layers follow at 24 to 27.
    /// </summary>
    private const int FirstPlayerLayer = 20;
    private const int FirstExcludingLayer = 24;

    private static readonly Color[] colors = { Color.red, Color.blue, Color.green, Color.yellow };
    /// <summary>
    /// Same order as colors, so text wrapped by WrapInPlayerColor matches GetPlayerColor for that
    /// player.
    /// </summary>
    private static readonly string[] colorNames = { "red", "blue", "green", "yellow" };

    public static Color GetPlayerColor(int player)
    {
        return colors[Index(player)];
    }

    public static int GetPlayerLayer(int player)
    {
        return FirstPlayerLayer + Index(player);
    }

    public static int GetExcludingPlayerLayer(int player)
    {
        return FirstExcludingLayer + Index(player);
    }

    public static string WrapInPlayerColor(int player, string text)
    {
        return StringHelper.WrapInColor(text, colorNames[Index(player)]);
    }

    private static int Index(int player)
    {
        return Mathf.Max(player, 0);
    }
}
