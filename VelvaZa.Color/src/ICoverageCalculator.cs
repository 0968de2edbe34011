/*
 * Declares a calculator that turns a separation raster into coverage statistics.
 */
namespace VelvaZa.Color;

public interface ICoverageCalculator
{
    CoverageStats Calculate(SeparationRaster raster, PixelRect? region = null, double tacLimit = 300.0);
}
