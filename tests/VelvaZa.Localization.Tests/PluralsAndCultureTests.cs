/*
 * Checks the Russian plural rule in Plurals.Ru and the number format from
 * TextStore.RussianSeparators, and that setting TextStore.Culture to null falls back to a default
 * with a comma decimal separator.
 */
using System.Globalization;
using VelvaZa.Localization;

namespace VelvaZa.Localization.Tests;

public class PluralsAndCultureTests
{
    /// <summary>
    /// Teens are many whatever their last digit, so 11 and 112 give many while 21 is one and 104
    /// few; the sign is ignored, so -2 is few.
    /// </summary>
    [Theory]
    [InlineData(1, "one")] [InlineData(21, "one")] [InlineData(3, "few")] [InlineData(104, "few")]
    [InlineData(5, "many")] [InlineData(11, "many")] [InlineData(112, "many")] [InlineData(0, "many")]
    [InlineData(-2, "few")]
    public void RussianPluralCategories(long n, string expected)
        => Assert.Equal(expected, Plurals.Ru(n, "one", "few", "many"));

    [Fact]
    public void RussianSeparatorsAreReadOnlyAndRussian()
    {
        var culture = TextStore.RussianSeparators();
        Assert.True(culture.IsReadOnly);
        Assert.Equal("1\u00A0234,5", 1234.5.ToString("N1", culture));
        // The default culture is ru-RU where the runtime has it, else the same separators.
        Assert.Equal(",", TextStore.CreateDefault().NumberFormat.NumberDecimalSeparator);
    }

    [Fact]
    public void SettingNullCultureRestoresTheDefault()
    {
        var before = TextStore.Culture;
        try
        {
            TextStore.Culture = CultureInfo.InvariantCulture;
            TextStore.Culture = null!;
            Assert.Equal(",", TextStore.Culture.NumberFormat.NumberDecimalSeparator);
        }
        finally { TextStore.Culture = before; }
    }
}
