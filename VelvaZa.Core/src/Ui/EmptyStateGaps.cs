namespace VelvaZa.Core.Ui;

using System;

/// The start-together block's internal gaps derive from the host content height
/// (`ActualHeight - padding_y`, the contract's quantity) so the two parts breathe against
/// the cogwheel and window bottom instead of hanging as a loose group.
public static class EmptyStateGaps
{
    // Shares of the content height, clamped: TopShare 0.12 (56 on a 467 DIP content,
    // inside the 32-110 pin), OpenShare 0.06. The Open->recents gap stays 24.
    public const double TopShare = 0.12, TopMin = 32, TopMax = 110;
    public const double OpenShare = 0.06, OpenMin = 32, OpenMax = 56;
    public const double RecentsGap = 24;

    /// h is the content height (`ActualHeight - padding_y`); returns Logo->Open, Open->recents.
    public static (double LogoToOpen, double OpenToRecents) ForHeight(double height)
    {
        // Zero, negative, NaN or infinite heights become 0, which yields both minimums, (32, 32).
        var h = height > 0 && double.IsFinite(height) ? height : 0;
        // For 467: 0.12 × 467 = 56.04 rounds to 56; 0.06 × 467 = 28.02 rounds to 28 and is clamped
        // up to 32.
        return (Math.Clamp(Round(TopShare * h), TopMin, TopMax),
                Math.Clamp(Round(OpenShare * h), OpenMin, OpenMax));
    }

    // Export-contract rounding is half-away-from-zero (shares DIPs are non-negative anyway).
    static double Round(double v) => Math.Round(v, MidpointRounding.AwayFromZero);
}
