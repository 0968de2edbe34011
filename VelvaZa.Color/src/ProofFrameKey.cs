using System.Security.Cryptography;
using System.Text;

namespace VelvaZa.Color;

/// <summary>The frame's identity. Rendering and color folder are caller concerns; visibility, the monitor, the
/// paper and the intent are ours. The raster identity is the platform store's fragment-inclusive raster key,
/// or a deterministic render input hash for a uniquely produced raster. No page algebra is recalculated here.</summary>
public static class ProofFrameKey
{
    /// <summary>Plate NAMES do not identify a set: two files with Cyan/Magenta/Yellow/Black but different
    /// Equivalents compose to DIFFERENT CMYK under the default plate.
    /// So the named equivalents are part of the key, and unnamed plates contribute a fixed token.</summary>
    public static string PlateSet(SeparationRaster raster)
    {
        ArgumentNullException.ThrowIfNull(raster);
        var sb = new StringBuilder();
        // Dimensions come first, so the same plates at another size give a different set.
        sb.Append(raster.Width).Append('x').Append(raster.Height).Append('\u001E');
        foreach (var p in raster.Plates)
        {
            sb.Append((int)p.Kind).Append('\u001F').Append(p.Name).Append('\u001F');
            // "R" with the invariant culture gives the same digits on every machine. The 'e' and
            // 'n' prefixes keep an absent equivalent distinct from an all-zero one.
            if (p.Equivalent is { } e)
                sb.Append("e").Append(e.C.ToString("R", System.Globalization.CultureInfo.InvariantCulture))
                  .Append(',').Append(e.M.ToString("R", System.Globalization.CultureInfo.InvariantCulture))
                  .Append(',').Append(e.Y.ToString("R", System.Globalization.CultureInfo.InvariantCulture))
                  .Append(',').Append(e.K.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            else
                sb.Append("n");
            sb.Append('\u001E');
        }
        // Hashing gives 64 hex characters however many plates there are.
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(sb.ToString())));
    }

    public static string Compose(string rasterIdentity, SeparationRaster raster, byte[]? monitorIcc,
        IReadOnlyList<bool>? visible, bool paperWhite, RenderingIntent intent,
        bool blackPointCompensation = true)
    {
        ArgumentException.ThrowIfNullOrEmpty(rasterIdentity);
        ArgumentNullException.ThrowIfNull(raster);
        // A null list keys as "all", while an explicit all-true list keys as "1111…", so these two
        // produce different keys.
        var vis = visible is null ? "all" : new string(visible.Select(on => on ? '1' : '0').ToArray());
        // A null or empty monitor profile keys as "srgb". A real profile is keyed by its SHA-256
        // in hex.
        var mon = monitorIcc is { Length: > 0 } ? Convert.ToHexString(SHA256.HashData(monitorIcc)) : "srgb";
        const char s = '\u001E';

        // Field order is part of the key. The intent is stored as its integer, so renumbering the
        // enum changes keys.
        Span<string> parts = [rasterIdentity, PlateSet(raster), vis, mon,
            paperWhite ? "1" : "0", ((int)intent).ToString(System.Globalization.CultureInfo.InvariantCulture),
            blackPointCompensation ? "1" : "0"];
        return string.Join(s, parts);
    }
}
