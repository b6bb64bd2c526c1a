/*
 * Extension methods that step an enum to its next or previous declared member, wrapping at both
 * ends.
 */
using System;

public static class EnumerableHelper
{
    public static T Next<T>(this T value) where T : struct, Enum
    {
        return Step(value, 1);
    }

    public static T Previous<T>(this T value) where T : struct, Enum
    {
        return Step(value, -1);
    }

    private static T Step<T>(T value, int step) where T : struct, Enum
    {
        T[] values = (T[])Enum.GetValues(typeof(T));
        // Previous of CustomizationCategory.Car: index 0 - 1 = -1, (-1 + 4) % 4 = 3, which gives
        // Sticker.
        int index = Array.IndexOf(values, value) + step;
        return values[(index + values.Length) % values.Length];
    }
}
