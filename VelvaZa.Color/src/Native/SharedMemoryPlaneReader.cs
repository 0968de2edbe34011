/*
 * Copies rendered separation planes out of a named memory-mapped file left by the worker. Read
 * opens the map by name on Windows, and ReadFromMap checks the descriptor against the map capacity
 * before copying anything. Each plate is copied into a packed width*height array, in one run or
 * row by row, through CopyRange, which reads views of at most 64 KiB. Each plate gets a Process or
 * Spot kind and a CMYK equivalent from Equivalent, and an optional ICC block in the map becomes
 * the output profile.
 */
using System.IO.MemoryMappedFiles;
using System.Runtime.Versioning;

namespace VelvaZa.Color.Native;

/// <summary>
/// Copies the worker's shared-memory planes into a SeparationRaster. Copying happens in
/// <see cref="Window"/>-sized pieces.
/// </summary>
public static class SharedMemoryPlaneReader
{
    internal const int Window = 64 * 1024;

    /// <summary>
    /// Only transport version 1 on Windows can be read here.
    /// </summary>
    public static bool IsAvailable(int planeTransportVersion) =>
        OperatingSystem.IsWindows() && planeTransportVersion == 1;

    [SupportedOSPlatform("windows")]
    public static SeparationRaster Read(NativePlanesDescriptor desc, NativeRasterBudget? budget = null)
    {
        ArgumentNullException.ThrowIfNull(desc);
        if (string.IsNullOrEmpty(desc.MapName))
            throw new InvalidDataException("Invalid native planes map");
        // All bytes are copied into managed arrays, so the map can be disposed when the method
        // returns.
        using var mmf = MemoryMappedFile.OpenExisting(desc.MapName);
        return ReadFromMap(mmf, desc, budget);
    }

    internal static SeparationRaster ReadFromMap(
        MemoryMappedFile map, NativePlanesDescriptor desc, NativeRasterBudget? budget = null,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(map);
        ArgumentNullException.ThrowIfNull(desc);
        // Stride must be at least width because each row copies width bytes from rows placed
        // stride bytes apart.
        if (desc.Width < 1 || desc.Height < 1 || desc.Stride < desc.Width || desc.Plates.Count < 1)
            throw new InvalidDataException("Invalid native planes descriptor");
        if (desc.Capacity <= 0)
            throw new InvalidDataException("Invalid native planes map");
        // The budget is checked before any plate array is allocated.
        budget?.Check(desc.Width, desc.Height, desc.Plates.Count);
        int w = desc.Width, h = desc.Height, stride = desc.Stride;
        // With stride 1024 and height 500, a plane takes 512000 bytes, so each plate offset must
        // be a multiple of 64 and offset+512000 must not exceed Capacity.
        long planeSz = (long)stride * h;
        foreach (var p in desc.Plates)
            if (p.Offset < 0 || p.Offset % 64 != 0 || p.Offset + planeSz > desc.Capacity)
                throw new InvalidDataException("Invalid plane offset: " + p.Name);
        if (desc.IccLength < 0 || desc.IccOffset < 0)
            throw new InvalidDataException("Invalid ICC range");
        // A zero ICC length means no profile, and its offset is then not checked.
        if (desc.IccLength > 0 && (desc.IccOffset % 64 != 0 || (long)desc.IccOffset + desc.IccLength > desc.Capacity))
            throw new InvalidDataException("Invalid ICC offset");

        var plates = new List<SeparationPlate>(desc.Plates.Count);
        foreach (var pl in desc.Plates)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // checked makes an overflowing width*height throw instead of wrapping to a wrong size.
            var data = new byte[checked(w * h)];
            // With width 1000 and stride 1024, row y is read at Offset+y*1024 and written at
            // y*1000, which drops the 24 padding bytes per row.
            if (stride == w)
                CopyRange(map, pl.Offset, data, 0, data.Length, cancellationToken);
            else
                for (int y = 0; y < h; y++)
                    CopyRange(map, pl.Offset + (long)y * stride, data, y * w, w, cancellationToken);
            plates.Add(new SeparationPlate
            {
                Name = pl.Name,
                Kind = string.Equals(pl.Kind, "Process", StringComparison.OrdinalIgnoreCase)
                    ? PlateKind.Process : PlateKind.Spot,
                Data = data,
                Equivalent = Equivalent(pl),
            });
        }

        byte[]? icc = null;
        if (desc.IccLength > 0)
        {
            icc = new byte[desc.IccLength];
            CopyRange(map, desc.IccOffset, icc, 0, icc.Length, cancellationToken);
        }
        return new SeparationRaster
        {
            Width = w, Height = h, Dpi = desc.XRes, Plates = plates,
            OutputProfileIcc = icc,
            OutputProfileDescription = icc != null ? IccInfo.Description(icc) : null,
        };
    }

    /// <summary>
    /// Reads one run of plate bytes through view accessors of at most <see cref="Window"/> bytes each.
    /// </summary>
    internal static void CopyRange(MemoryMappedFile map, long offset, byte[] dest, int destOffset, int count,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(map);
        ArgumentNullException.ThrowIfNull(dest);
        if (offset < 0) throw new ArgumentOutOfRangeException(nameof(offset), offset, "map offset must be >= 0");
        if (destOffset < 0 || destOffset > dest.Length) throw new ArgumentOutOfRangeException(nameof(destOffset));
        if (count < 0 || count > dest.Length - destOffset) throw new ArgumentOutOfRangeException(nameof(count));
        int done = 0;
        while (done < count)
        {
            cancellationToken.ThrowIfCancellationRequested();
            int remaining = count - done;
            int n = remaining < Window ? remaining : Window;
            if (n <= 0)
                throw new InvalidOperationException(
                    $"CopyRange window n={n} at map offset {offset}+{done}, destOffset={destOffset}, count={count}");
            using var va = map.CreateViewAccessor(offset + done, n, MemoryMappedFileAccess.Read);
            va.ReadArray(0, dest, destOffset + done, n);
            done += n;
        }
    }

    /// <summary>
    /// Known process plates keep their exact identity. A non-C/M/Y/K process plate has no
    /// unambiguous CMYK equivalent, so it keeps its identity too and carries no fake equivalent.
    /// </summary>
    public static CmykEquivalent? Equivalent(NativePlanePlate plate)
    {
        // Process plates match by exact, case-sensitive name, so "cyan" gets no equivalent.
        if (string.Equals(plate.Kind, "Process", StringComparison.OrdinalIgnoreCase))
            return plate.Name switch
            {
                "Cyan" => new CmykEquivalent(1, 0, 0, 0),
                "Magenta" => new CmykEquivalent(0, 1, 0, 0),
                "Yellow" => new CmykEquivalent(0, 0, 1, 0),
                "Black" => new CmykEquivalent(0, 0, 0, 1),
                _ => null,
            };
        // Spot values are stored inverted: 65535 maps to 0 and 0 maps to 1, so [0, 65535, 65535,
        // 65535] gives (1, 0, 0, 0). A missing array or one with a length other than 4 yields
        // null.
        var c = plate.Cmyk16;
        if (c == null || c.Length != 4)
            return null;
        return new CmykEquivalent(1.0 - c[0] / 65535.0, 1.0 - c[1] / 65535.0,
            1.0 - c[2] / 65535.0, 1.0 - c[3] / 65535.0);
    }
}
