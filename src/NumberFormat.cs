using System.Globalization;

public static class NumberFormat
{
    /// <summary>
    /// Whole number with thousands separators: 12345.6 gives "12,345".
    /// </summary>
    public static string ScoreToString(float score)
    {
        return ((long)score).ToString("N0", CultureInfo.InvariantCulture);
    }
}
