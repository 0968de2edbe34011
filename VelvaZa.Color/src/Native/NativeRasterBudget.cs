/*
 * A size budget for decoded rasters, where Validate range-checks the limits and Check runs
 * Validate before rejecting dimensions whose pixel count or per-channel plane size goes over them.
 */
namespace VelvaZa.Color.Native;

using System;
using System.IO;
using System.Runtime;

public sealed record NativeRasterBudget(
    long MaximumPixels = 16_000_000,
    long MaximumPlaneBytes = 256L * 1024 * 1024,
    long MaximumEncodedBytes = 384L * 1024 * 1024,
    int MaximumImageTileBytes = 64 * 1024 * 1024)
    {
        public void Validate()
        {
            if (MaximumImageTileBytes is < 1 or > 256 * 1024 * 1024)
                throw new ArgumentException("Invalid full-image tile byte budget");
            if (MaximumPixels is < 1 or > 100_000_000 ||
                MaximumPlaneBytes is < 1 or > 1024L * 1024 * 1024 ||
                MaximumEncodedBytes is < 1 or > 1536L * 1024 * 1024)
                throw new ArgumentException("Invalid raster allocation budget");
        }

        public void Check(long width, long height, int channels)
        {
            Validate();
            // Dividing the limit by height keeps width * height from overflowing, so once this
            // test passes the product is at most MaximumPixels. With the defaults, a height of
            // 4000 allows widths up to 4000.
            if (width <= 0 || height <= 0 || channels is < 1 or > 64 ||
                width > MaximumPixels / height || width * height > MaximumPlaneBytes / channels)
                throw new RasterBudgetExceededException("Raster allocation budget exceeded (pixels/decoded planes)");
        }
    }

    /// <summary>
    /// Derives from IOException, so handlers that catch IOException also catch budget failures.
    /// </summary>
    public sealed class RasterBudgetExceededException(string message) : IOException(message);
