/*
 * Holds one named plate's size, coverage bytes and a flag defaulting to false.
 */
namespace SpotMaster.App;

internal sealed record SourceInkPlate(
    string Name, int Width, int Height, byte[] Coverage,
    bool FromSpotMaster = false);
