using System.Globalization;

namespace VelvaZa.Core.Analysis;

/// <summary>1-based page range — a single page when From == To.</summary>
public readonly record struct PageRange(int From, int To)
{
    /// <summary>
    /// Inclusive: 5–9 gives 5. Nothing checks From &lt;= To, and a reversed range gives zero or a
    /// negative count.
    /// </summary>
    public int Count => To - From + 1;

    /// <summary>"5" for a single page, "5–9" for a range.</summary>
    public string Text => From == To
        ? From.ToString(CultureInfo.InvariantCulture)
        : From.ToString(CultureInfo.InvariantCulture) + '–' + To.ToString(CultureInfo.InvariantCulture);

    public override string ToString() => Text;
}
