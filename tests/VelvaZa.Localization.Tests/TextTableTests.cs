/*
 * Checks TextStore lookups and the formatted Texts members. A culture with no table of its own
 * falls back to the Russian texts, and formatted members follow CultureInfo.CurrentCulture. Every
 * licence denial code maps to its own phrase. Every key listed in keys-used.tsv exists with
 * exactly the placeholders it declares. Each test restores any culture it changes in a finally
 * block.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace VelvaZa.Localization.Tests;

public class TextTableTests
{
    [Fact]
    public void TextsByKeyAndCultureFallBackToRussian()
    {
        var before = TextStore.Culture;
        try
        {
            TextStore.Culture = CultureInfo.GetCultureInfo("de-DE");
            Assert.Equal("Проверка цвета", Texts.Colour.ColourCheckProgressText_Title);
            Assert.Contains("ru-RU", TextStore.Cultures);
            Assert.True(TextStore.TryGet("License.Denied.Revoked", out var revoked));
            Assert.Equal(Texts.License.Denied_Revoked, revoked);
            // A missing key makes TryGet return false with an empty string, whereas Get throws.
            Assert.False(TextStore.TryGet("License.Denied.NoSuchKey", out var none));
            Assert.Equal("", none);
            Assert.Throws<KeyNotFoundException>(() => TextStore.Get("Nope.Nothing"));
            Assert.Empty(TextStore.Table("xx-XX"));
        }
        finally { TextStore.Culture = before; }
    }

    [Fact]
    public void FormattedTextsUseTheCurrentCulture()
    {
        var before = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = TextStore.RussianSeparators();
            Assert.Equal("Стр. 3: суммарное покрытие красками выше 300% на 12,5% площади (максимум 320%)",
                Texts.Colour.MuPdfInkCoverageProvider_AnalyzeAsync(3, 300.0, 12.5, 320.0));
            Assert.Equal("Страница 2 из 7", Texts.Colour.ColourCheckProgressText_Describe_4(2, 7));
        }
        finally { CultureInfo.CurrentCulture = before; }
    }

    [Fact]
    public void EveryLicenceCodeHasItsPhrase()
    {
        // ResourceKeys holds one key per code plus one more; an unknown code gets the
        // License.Denied.Unknown phrase, and no two codes share a phrase.
        Assert.Equal(LicenseDeniedTexts.Codes.Length + 1, LicenseDeniedTexts.ResourceKeys.Length);
        for (int i = 0; i < LicenseDeniedTexts.Codes.Length; i++)
            Assert.Equal(TextStore.Get(LicenseDeniedTexts.ResourceKeys[i]), LicenseDeniedTexts.Phrase(LicenseDeniedTexts.Codes[i]));
        Assert.Equal(TextStore.Get("License.Denied.Unknown"), LicenseDeniedTexts.Phrase("license-something-new"));
        Assert.Equal(LicenseDeniedTexts.Codes.Length, LicenseDeniedTexts.Codes.Select(LicenseDeniedTexts.Phrase).Distinct().Count());
        Assert.Null(LicenseDeniedTexts.CodeLine("license-missing", canStart: true));
    }

    [Fact]
    public void EveryKeyTheCodeReadsIsPresentWithItsPlaceholders()
    {
        // Each non-comment line holds a key, a tab, and the number of placeholders the code passes
        // to it.
        var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "keys-used.tsv")).Where(l => !l.StartsWith('#'));
        foreach (var line in lines)
        {
            var parts = line.Split('\t');
            Assert.True(TextStore.TryGet(parts[0], out var text), parts[0]);
            // Collects the distinct indices of {n}, {n:format} and {n,alignment}; with a count of
            // 3 the text must use exactly 0, 1 and 2, each at least once, and nothing higher.
            var used = Regex.Matches(text, @"\{(\d+)(?:[:,][^}]*)?\}").Select(m => int.Parse(m.Groups[1].Value)).Distinct().Order();
            Assert.True(used.SequenceEqual(Enumerable.Range(0, int.Parse(parts[1]))), parts[0] + ": " + text);
        }
    }
}
