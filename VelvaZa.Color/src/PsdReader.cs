/*
 * Decodes an 8-bit PSD into a SeparationRaster with one plate per channel. ReadHeader walks the
 * fixed header and the length-prefixed sections and gathers channel names, display swatches,
 * resolution and the embedded ICC profile from the image resources. It then returns the offset of
 * the pixel data. Read unpacks one plane per channel, raw or PackBits, and CreateRaster names each
 * plane, flips its bytes where needed and attaches a CMYK equivalent. The path overload checks
 * encoded size and header dimensions against a budget before decoding.
 */
using System.Buffers.Binary;
using System.Text;

namespace VelvaZa.Color;

/// <summary>Minimal native PSD reader (Output Options "Write Color Separations • PSD"): CMYK-inverted or
/// multichannel, 8-bit, uncompressed or RLE, standard Adobe section order: file header → color mode data
/// (indexed/duotone) → image resources (1006/1045 names, 1039 ICC) → layer/mask info (length always present)
/// → image data planes.</summary>
public static class PsdReader
{
    /// <summary>
    /// Holds the header fields plus what the image resources supplied. ChannelNames and
    /// DisplayColors are indexed from the first channel after the mode's process channels, not from
    /// channel 0.
    /// </summary>
    public sealed class PsdInfo
    {
        public int Channels, Width, Height, Depth, Mode;
        public byte[]? IccProfile;
        public List<string> ChannelNames = [];
        public List<CmykEquivalent?> DisplayColors = [];  // 1007 display info: per channel or null
        public double Dpi;                                // resource 0x03ED; 0 when absent
    }

    /// <summary>
    /// These are values of the header's colour-mode word. Any other mode has no process names, so
    /// CreateRaster makes every channel an inverted spot plate.
    /// </summary>
    public const ushort ModeGray = 1, ModeRgb = 3, ModeCmyk = 4, ModeMultichannel = 7;

    /// <summary>A PSD file, refused before decoding when it is larger than the budget allows.</summary>
    public static SeparationRaster Read(string path, Native.NativeRasterBudget budget)
    {
        budget.Validate();
        // The file length is checked before the bytes are read, and the dimensions before any
        // plane is allocated. ReadHeader runs again inside Read.
        var length = new FileInfo(path).Length;
        if (length > budget.MaximumEncodedBytes)
            throw new Native.RasterBudgetExceededException("PSD file exceeds the encoded byte budget");
        var bytes = File.ReadAllBytes(path);
        var info = ReadHeader(bytes, out _);
        budget.Check(info.Width, info.Height, info.Channels);
        return Read(bytes);
    }

    /// <summary>The whole PSD in memory — right for thumbnails and tests. For a two-gigabyte delivery
    /// use <see cref="PsdPlateScanner"/>, which reads one plane at a time from disk.</summary>
    public static SeparationRaster Read(ReadOnlySpan<byte> b)
    {
        var info = ReadHeader(b, out int o);
        if (info.Depth != 8)
            throw new InvalidDataException($"PSD: only 8-bit supported (got {info.Depth})");
        int w = info.Width, h = info.Height, chans = info.Channels;
        // Width times height is computed as a long: 40000 × 60000 is 2.4 billion, past
        // int.MaxValue, and would overflow as an int before the check.
        long pixels = (long)w * h;
        if (pixels > int.MaxValue) throw new InvalidDataException("PSD: image too large");

        if (b.Length - o < 2) throw new InvalidDataException("PSD: truncated image data");
        ushort compression = BinaryPrimitives.ReadUInt16BigEndian(b[o..]); o += 2;
        var planes = new byte[chans][];

        if (compression == 0)                                   // planar, uncompressed
        {
            if (b.Length < o + pixels * chans) throw new InvalidDataException("PSD: truncated image data");
            for (int ci = 0; ci < chans; ci++)
                planes[ci] = b.Slice(o + (int)(pixels * ci), (int)pixels).ToArray();
        }
        else if (compression == 1)                              // planar RLE: counts table then scanlines
        {
            // RLE data opens with one 16-bit byte count per scanline of every channel, chans × h
            // entries. For 4 channels of 1000 rows that is 8000 bytes before the first packed row.
            if ((long)chans * h * 2 > b.Length - o) throw new InvalidDataException("PSD: truncated RLE counts");
            int rows = chans * h;
            var counts = new int[rows];
            long packed = 0;
            for (int i = 0; i < rows; i++) { counts[i] = BinaryPrimitives.ReadUInt16BigEndian(b[(o + 2 * i)..]); packed += counts[i]; }
            o += 2 * rows;
            // Checking the summed counts against the remaining bytes keeps every row slice below
            // inside the buffer.
            if (packed > b.Length - o) throw new InvalidDataException("PSD: truncated image data");
            for (int ci = 0; ci < chans; ci++)
            {
                var plane = new byte[pixels];
                for (int r = 0; r < h; r++)
                {
                    // The counts are laid out channel-major, so row r of channel ci is entry ci ×
                    // h + r. Each row expands into its own w-byte slice.
                    int ci_ = counts[ci * h + r];
                    UnpackBits(b.Slice(o, ci_), plane.AsSpan(r * w, w));
                    o += ci_;
                }
                planes[ci] = plane;
            }
        }
        else throw new InvalidDataException($"PSD: compression {compression} not supported");

        return CreateRaster(info, planes);
    }

    private static SeparationRaster CreateRaster(PsdInfo info, byte[][] planes)
    {
        int w = info.Width, h = info.Height, chans = info.Channels;
            string[] processNames = info.Mode switch
            {
                ModeCmyk => SeparationRaster.ProcessNames,
                ModeRgb => ["Red", "Green", "Blue"],
                ModeGray => ["Gray"],
                _ => [],
            };
            // CMYK and multichannel planes are flipped in full. RGB and gray keep their process
            // planes as stored and flip only their extra channels.
            bool invertAll = info.Mode is ModeCmyk or ModeMultichannel;
            var plates = new List<SeparationPlate>(chans);
            for (int ci = 0; ci < chans; ci++)
            {
                bool isProcess = ci < processNames.Length;
                int SX = ci - processNames.Length;
                // Extra channels index the name list from zero. In a six-channel CMYK file,
                // channel 4 takes ChannelNames[0], and an absent or empty name becomes 'Channel
                // 5'.
                string name = isProcess ? processNames[ci] : (SX < info.ChannelNames.Count && !string.IsNullOrEmpty(info.ChannelNames[SX]) ? info.ChannelNames[SX] : $"Channel {ci + 1}");
                var d = planes[ci];
                if (invertAll || !isProcess) Invert(d);
                // Only CMYK process channels are Process plates. Red, Green, Blue and Gray become
                // Spot plates whose names match no ProcessEquivalent case, so they get no
                // equivalent. Extra channels take the swatch at the same index, or null.
                plates.Add(new SeparationPlate
                {
                    Name = name,
                    Kind = isProcess && info.Mode == ModeCmyk ? PlateKind.Process : PlateKind.Spot,
                    Data = d,
                    Equivalent = isProcess ? ProcessEquivalent(name) : SX < info.DisplayColors.Count ? info.DisplayColors[SX] : null,
                });
            }
            return new SeparationRaster
            {
                Width = w,
                Height = h,
                Dpi = info.Dpi,
                Plates = plates,
                OutputProfileDescription = info.IccProfile is null ? null : IccInfo.Description(info.IccProfile),
                OutputProfileIcc = info.IccProfile,
            };
    }

    public static PsdInfo ReadHeader(ReadOnlySpan<byte> b, out int imageDataOffset)
    {
        // The 26-byte header holds the signature, a version word that must be 1, channels at 12,
        // height 14, width 18, depth 22 and mode 24, all big-endian.
        if (b.Length < 26 || !b[..4].SequenceEqual("8BPS"u8)) throw new InvalidDataException("Not a PSD file");
        if (BinaryPrimitives.ReadUInt16BigEndian(b[4..]) != 1) throw new InvalidDataException("PSB/unknown PSD version");
        uint height = BinaryPrimitives.ReadUInt32BigEndian(b[14..]), width = BinaryPrimitives.ReadUInt32BigEndian(b[18..]);
        if (height > int.MaxValue || width > int.MaxValue) throw new InvalidDataException("PSD: invalid dimensions");
        var info = new PsdInfo
        {
            Channels = BinaryPrimitives.ReadUInt16BigEndian(b[12..]),
            Height = (int)height,
            Width = (int)width,
            Depth = BinaryPrimitives.ReadUInt16BigEndian(b[22..]),
            Mode = BinaryPrimitives.ReadUInt16BigEndian(b[24..]),
        };
        int o = 26;
        // Colour mode data is skipped whole. resEnd marks the end of the resources, and o then
        // steps past their 4-byte length to the first block.
        o = SectionEnd(b, o, "color mode data");
        int resEnd = SectionEnd(b, o, "image resources"); o += 4;
        List<string>? unicode = null;
        // Each block is 8BIM, a 2-byte id, a Pascal name padded to an even total, a 4-byte length,
        // and data padded to even. The walk stops at the section end or at the first block lacking
        // 8BIM.
        while (o + 12 <= resEnd && b[o..(o + 4)].SequenceEqual("8BIM"u8))
        {
            ushort id = BinaryPrimitives.ReadUInt16BigEndian(b[(o + 4)..]);
            o += 6;
            int nameLen = b[o]; o += 1 + nameLen; if ((1 + nameLen) % 2 == 1) o += 1;
            if (o > resEnd - 4) throw new InvalidDataException("PSD: truncated image resource");
            uint dataLen32 = BinaryPrimitives.ReadUInt32BigEndian(b[o..]); o += 4;
            // The comparison is unsigned, so a huge length cannot wrap negative and pass.
            if (dataLen32 > (uint)(resEnd - o)) throw new InvalidDataException("PSD: truncated image resource");
            int dataLen = (int)dataLen32;
            var data = b.Slice(o, dataLen);
            switch (id)
            {
                case 0x03EE: // 1006: Pascal strings, one per channel
                    info.ChannelNames = ParsePascalNames(data);
                    break;
                case 0x0415: // 1045: definitive Unicode names
                    unicode = ParseUnicodeNames(data);
                    break;
                case 0x03EF: // 1007: display info (RGB or CMYK swatch per channel)
                    info.DisplayColors = ParseDisplayInfo(data);
                    break;
                case 0x040F: // 1039: the ICC profile that defines every number in the file
                    info.IccProfile = data.ToArray();
                    break;
                case 0x03ED when dataLen >= 16: // 1005 resolution info: HResInt/HResFract, fixed 16.16 px/inch
                    uint hInt = BinaryPrimitives.ReadUInt32BigEndian(data);
                    // A stored 0x012C0000 gives 300 dpi. A plain 300 is below 0x10000 and is used
                    // as it is.
                    info.Dpi = hInt >= 0x10000 ? hInt / 65536.0 : hInt; // slop: some writers stored px/inch as a plain int
                    break;
            }
            o = o + dataLen + (dataLen & 1);
        }
        // Unicode names replace the Pascal ones whichever block came first. An empty 1045 list
        // leaves the Pascal names in place.
        if (unicode is { Count: > 0 }) info.ChannelNames = unicode;
        // The layer and mask section is only skipped by its length; the merged image data follows
        // it.
        o = SectionEnd(b, resEnd, "layer/mask info"); // layer/mask info (length always present)
        imageDataOffset = o;
        return info;
    }

    private static int SectionEnd(ReadOnlySpan<byte> b, int o, string what)
    {
        // The section needs its length word and a length that fits in the rest of the buffer. For
        // example, a length of 10 at offset 26 gives 40.
        if (o > b.Length - 4) throw new InvalidDataException($"PSD: truncated {what}");
        uint len = BinaryPrimitives.ReadUInt32BigEndian(b[o..]);
        if (len > (uint)(b.Length - o - 4)) throw new InvalidDataException($"PSD: truncated {what}");
        return o + 4 + (int)len;
    }

    private static List<string> ParsePascalNames(ReadOnlySpan<byte> d)
    {
        var list = new List<string>();
        for (int p = 0; p < d.Length;)
        {
            int n = d[p];
            // The loop stops at a lone zero byte at the very end or at a name running past the
            // data. A zero-length name elsewhere is kept as an empty string, which CreateRaster
            // replaces with 'Channel N'.
            if (n == 0 && p == d.Length - 1 || p + 1 + n > d.Length) break; // trailing padding pad byte
            list.Add(DecodeName(d.Slice(p + 1, n)));
            p += 1 + n;
        }
        return list;
    }

    /// <summary>PSD Pascal strings have no declared encoding; UTF-8 is the overwhelming case now, Latin-1 the fallback.</summary>
    private static string DecodeName(ReadOnlySpan<byte> s)
    {
        // The strict encoder throws on invalid UTF-8 rather than inserting replacement characters.
        // Latin-1 accepts every byte.
        try { return new System.Text.UTF8Encoding(false, throwOnInvalidBytes: true).GetString(s); }
        catch { return Encoding.Latin1.GetString(s); }
    }

    private static List<string> ParseUnicodeNames(ReadOnlySpan<byte> d)
    {
        var list = new List<string>();
        for (int p = 0; p + 4 <= d.Length;)
        {
            // Each entry is a 4-byte count of UTF-16 code units followed by 2 × count big-endian
            // bytes. A truncated entry ends the list.
            int n = (int)BinaryPrimitives.ReadUInt32BigEndian(d[p..]); p += 4;
            if (p + 2 * n > d.Length) break;
            list.Add(Encoding.BigEndianUnicode.GetString(d.Slice(p, 2 * n)).TrimEnd('\0'));
            p += 2 * n;
        }
        return list;
    }

    private static List<CmykEquivalent?> ParseDisplayInfo(ReadOnlySpan<byte> d)
    {
        var list = new List<CmykEquivalent?>();
        // Records are 14 bytes: a colour space, then four 16-bit components scaled to 0–1, then
        // bytes left unread. A partial final record is ignored.
        for (int p = 0; p + 14 <= d.Length; p += 14)
        {
            int colorSpace = BinaryPrimitives.ReadUInt16BigEndian(d[p..]);
            var c = new double[4];
            for (int i = 0; i < 4; i++) c[i] = BinaryPrimitives.ReadUInt16BigEndian(d[(p + 2 + 2 * i)..]) / 65535.0;
            // HSB, Lab and any other space give null, leaving that plate without an equivalent.
            list.Add(colorSpace switch // 0 RGB, 1 HSB, 2 CMYK, 7 Lab
            {
                0 => RgbToCmyk(c[0], c[1], c[2]),
                2 => new CmykEquivalent(1 - c[0], 1 - c[1], 1 - c[2], 1 - c[3]), // PS wrote 0–100% inverted
                _ => null,
            });
        }
        return list;
    }

    private static CmykEquivalent RgbToCmyk(double r, double g, double b)
    {
        // This is a plain formula with no profile: r=1, g=0.5, b=0 gives k=0, c=0, m=0.5, y=1.
        // Black returns early because 1 − k would be zero.
        double k = 1 - Math.Max(r, Math.Max(g, b));
        if (k >= 1) return new CmykEquivalent(0, 0, 0, 1);
        return new CmykEquivalent((1 - r - k) / (1 - k), (1 - g - k) / (1 - k), (1 - b - k) / (1 - k), k);
    }

    // The four process plates' CMYK is fixed by definition even when, as for nearly every real file,
    // no 1007 swatch exists — this is what makes the Net's "70 C 30 Y" reconstructable from plates.
    private static CmykEquivalent? ProcessEquivalent(string name) => name switch
    {
        "Cyan"    => new CmykEquivalent(1, 0, 0, 0),
        "Magenta" => new CmykEquivalent(0, 1, 0, 0),
        "Yellow"  => new CmykEquivalent(0, 0, 1, 0),
        "Black"   => new CmykEquivalent(0, 0, 0, 1),
        _ => null,
    };

    /// <summary>
    /// A header n from 0 to 127 copies n+1 literal bytes, and −1 to −127 repeats the next byte 1−n
    /// times, so 0xFE gives three copies. −128 is skipped. Runs are clipped to the room left in dst
    /// and src, and unfilled dst bytes keep their value.
    /// </summary>
    public static void UnpackBits(ReadOnlySpan<byte> src, Span<byte> dst)
    {
        int i = 0, o = 0;
        while (i < src.Length && o < dst.Length)
        {
            int n = (sbyte)src[i++];
            if (n >= 0)
            {
                int run = Math.Min(n + 1, Math.Min(dst.Length - o, src.Length - i));
                src.Slice(i, run).CopyTo(dst.Slice(o));
                i += n + 1; o += run;
            }
            else if (n != -128)
            {
                int run = Math.Min(1 - n, dst.Length - o);
                if (i >= src.Length) break;
                dst.Slice(o, run).Fill(src[i++]);
                o += run;
            }
        }
    }

    private static void Invert(byte[] data)
    {
        var span = data.AsSpan();
        int i = 0;
        // Each lane computes 0xFF − x with no borrow, and the scalar loop handles the tail or the
        // whole array. For example, 200 becomes 55.
        if (System.Numerics.Vector.IsHardwareAccelerated)
        {
            var all = new System.Numerics.Vector<byte>(0xFF);
            int W = System.Numerics.Vector<byte>.Count;
            for (; i <= span.Length - W; i += W)
                (all - new System.Numerics.Vector<byte>(span[i..])).CopyTo(span[i..]);
        }
        for (; i < span.Length; i++) span[i] = (byte)(255 - span[i]);
    }
}
