/*
 * Reads two values straight from raw ICC profile bytes: the description text of the desc tag, and
 * the channel count implied by the header's colour-space signature.
 */
using System.Buffers.Binary;
using System.Text;

namespace VelvaZa.Color;

/// <summary>The few profile fields we need, parsed directly.</summary>
public static class IccInfo
{
    /// <summary>'desc' tag: textDescriptionType (v2) or multiLocalizedUnicode (v4) → plain string.</summary>
    public static string? Description(byte[] icc)
    {
        try
        {
            // The 128-byte header plus the 4-byte tag count come first, then 12-byte records of
            // signature, offset and size. The loop stops at the first record that would run past
            // the array.
            if (icc.Length < 132) return null;
            int tags = (int)BinaryPrimitives.ReadUInt32BigEndian(icc.AsSpan(128));
            for (int i = 0; i < tags && 144 + 12 * i <= icc.Length; i++)
            {
                var rec = icc.AsSpan(132 + 12 * i);
                if (!rec[..4].SequenceEqual("desc"u8)) continue;
                int offset = (int)BinaryPrimitives.ReadUInt32BigEndian(rec[4..]);
                int size = (int)BinaryPrimitives.ReadUInt32BigEndian(rec[8..]);
                var t = icc.AsSpan(offset, Math.Min(size, icc.Length - offset));
                if (t[..4].SequenceEqual("desc"u8))
                {
                    // textDescriptionType keeps its ASCII length at byte 8 and its text from byte
                    // 12, and that length is clamped to the tag. Bad offsets or a malformed mluc
                    // record throw and are swallowed, giving null.
                    int len = (int)BinaryPrimitives.ReadUInt32BigEndian(t[8..]);
                    return Encoding.Latin1.GetString(t.Slice(12, Math.Max(0, Math.Min(len, t.Length - 12)))).TrimEnd('\0');
                }
                if (t[..4].SequenceEqual("mluc"u8))
                {
                    // Only the first mluc record is read: its length and offset sit at 20 and 24,
                    // and the offset counts from the tag start.
                    int len = (int)BinaryPrimitives.ReadUInt32BigEndian(t[20..]);
                    int off = (int)BinaryPrimitives.ReadUInt32BigEndian(t[24..]);
                    return Encoding.BigEndianUnicode.GetString(t.Slice(off, len)).TrimEnd('\0');
                }
            }
        }
        catch { }
        return null;
    }

    /// <summary>Profile colour-space signature → channel count (0 = unknown). For the greyscale check.</summary>
    public static int Components(byte[] icc)
    {
        if (icc.Length < 20) return 0;
        return Encoding.ASCII.GetString(icc, 16, 4) switch
        {
            "CMYK" => 4, "RGB " => 3, "GRAY" => 1, "Lab " => 3, _ => 0,
        };
    }
}
