namespace VelvaZa.Localization;

/// <summary>
/// Russian count agreement for texts that include a number.
/// </summary>
public static class Plurals
{
    /// <summary>
    /// Russian cardinal plural category: one / few / many for an integer n
    /// (11..14 resolve to many).
    /// </summary>
    public static string Ru(long n, string one, string few, string many)
    {
        // Negative counts agree like their magnitude. long.MinValue makes Math.Abs throw
        // OverflowException.
        var a = Math.Abs(n);
        var m100 = a % 100;
        // 112 gives many; 121 gives one.
        if (m100 is >= 11 and <= 14) return many;
        var m10 = a % 10;
        if (m10 == 1) return one;
        return m10 is >= 2 and <= 4 ? few : many;
    }
}
