namespace SpotMaster.App;

/// <summary>Material's selected white area and its solved process-ink reduction.</summary>
internal sealed record MaterialCoverage(int Rgb, CanvasPoint[][] White, CanvasPoint[][] ClearCmyk);
