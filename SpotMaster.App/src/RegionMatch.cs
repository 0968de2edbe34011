/*
 * Immutable value record that holds a SeedColor integer and an optional, nullable MaskStroke
 * Outline.
 */
namespace SpotMaster.App;

internal sealed record RegionMatch(int SeedColor, MaskStroke? Outline);
