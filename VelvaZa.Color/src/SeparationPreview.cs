namespace VelvaZa.Color;

/// <summary>
/// Пиксельные преобразования растра сепараций для предпросмотра на экране.
/// Экранная модель — краски перемножаются поверх бумаги (Multiply).
/// </summary>
public static class SeparationPreview
{
    /// <summary>
    /// Стандартный порог обнаружения краски плашки: пиксель с плотностью выше порога
    /// считается закрашенным.
    /// </summary>
    public const double PlateThresholdPercent = 0.5;

    /// <summary>
    /// Граница слабого оттенка: закрашенные пиксели с плотностью не выше этого процента
    /// считаются слабыми.
    /// </summary>
    public const double FaintTintPercent = 3.0;

    // Цвет подсветки закрашенных пикселей (#7B2FF7).
    private const byte HlR = 0x7B, HlG = 0x2F, HlB = 0xF7;

    /// <summary>
    /// Составной предпросмотр. <paramref name="visible"/> задаёт видимость
    /// плашек; null — все.
    /// </summary>
    public static byte[] ComposeBgra(SeparationRaster r, IReadOnlyList<bool>? visible = null)
    {
        // Example: a plate whose equivalent is C=1, M=Y=K=0 gives fr=1 and fg=fb=0, so at v=255
        // the pixel is R=0, G=B=255.
        int p = r.Plates.Count;
        // Таблица на плашку: доля пропускания света по каналам R/G/B в зависимости от
        // плотности краски; видимые плашки перемножаются.
        var luts = new List<(byte[] Data, float[] KeepR, float[] KeepG, float[] KeepB)>();
        for (int i = 0; i < p; i++)
        {
            // When visible is shorter than the plate list, the plates past its end are hidden.
            if (visible is not null && (i >= visible.Count || !visible[i])) continue;
            var pl = r.Plates[i];
            // With the 50% K default, a full-strength pixel keeps half the light on each channel
            // and renders as 128 grey.
            var e = pl.Equivalent ?? new CmykEquivalent(0, 0, 0, 0.5); // без эквивалента — серая краска 50% K
            var fr = 1 - (1 - e.C) * (1 - e.K);
            var fg = 1 - (1 - e.M) * (1 - e.K);
            var fb = 1 - (1 - e.Y) * (1 - e.K);
            var tr = new float[256];
            var tg = new float[256];
            var tb = new float[256];
            for (int v = 0; v < 256; v++)
            {
                double t = v / 255.0;
                tr[v] = (float)(1 - t * fr);
                tg[v] = (float)(1 - t * fg);
                tb[v] = (float)(1 - t * fb);
            }
            luts.Add((pl.Data, tr, tg, tb));
        }

        var bgra = new byte[r.Width * r.Height * 4];
        // Each row writes only its own slice of bgra, so rows run in parallel without locking.
        System.Threading.Tasks.Parallel.For(0, r.Height, y =>
        {
            int rowOff = y * r.Width;
            for (int x = 0; x < r.Width; x++)
            {
                int pi = rowOff + x;
                float keepR = 1f, keepG = 1f, keepB = 1f;
                foreach (var l in luts)
                {
                    byte v = l.Data[pi];
                    // A zero sample keeps factor 1, so skipping it changes nothing.
                    if (v == 0) continue;
                    keepR *= l.KeepR[v];
                    keepG *= l.KeepG[v];
                    keepB *= l.KeepB[v];
                }
                int o = pi * 4;
                // Adding 0.5 rounds to nearest. Bytes are written in B, G, R, A order with an
                // opaque alpha.
                bgra[o]     = (byte)(keepB * 255f + 0.5f);
                bgra[o + 1] = (byte)(keepG * 255f + 0.5f);
                bgra[o + 2] = (byte)(keepR * 255f + 0.5f);
                bgra[o + 3] = 255;
            }
        });
        return bgra;
    }

    /// <summary>Одна плашка в оттенках серого: чернила = тёмное (инверсия), фон = светлый.</summary>
    public static byte[] PlateGrayBgra(SeparationRaster r, int plateIndex)
    {
        var d = r.Plates[plateIndex].Data;
        var bgra = new byte[r.Width * r.Height * 4];
        System.Threading.Tasks.Parallel.For(0, r.Height, y =>
        {
            int rowOff = y * r.Width;
            for (int x = 0; x < r.Width; x++)
            {
                int pi = rowOff + x;
                int o = pi * 4;
                // Full ink (255) becomes black and no ink becomes white.
                var g = (byte)(255 - d[pi]);
                bgra[o] = bgra[o + 1] = bgra[o + 2] = g;
                bgra[o + 3] = 255;
            }
        });
        return bgra;
    }

    /// <summary>
    /// Тепловая карта превышения TAC: пиксели со стопкой красок выше лимита — полупрозрачный
    /// красный слой, остальные прозрачны.
    /// </summary>
    public static byte[] TacHeatmapBgra(SeparationRaster r, double tacLimit, byte alpha = 170)
    {
        // Pixels not over the limit stay all zero, which is fully transparent.
        var mask = CoverageCalculator.TacOverLimitMask(r, tacLimit);
        // Premultiplied-BGRA: в канале красного и в alpha одно значение.
        var bgra = new byte[mask.Length * 4];
        System.Threading.Tasks.Parallel.For(0, r.Height, y =>
        {
            int rowOff = y * r.Width;
            for (int x = 0; x < r.Width; x++)
            {
                int pi = rowOff + x;
                if (mask[pi] == 0) continue;
                int o = pi * 4;
                bgra[o] = 0;           // B
                bgra[o + 1] = 0;       // G
                bgra[o + 2] = alpha;   // R
                bgra[o + 3] = alpha;   // A
            }
        });
        return bgra;
    }

    /// <summary>
    /// Подсветка одной плашки: пиксели выше порога окрашиваются цветом подсветки (слабые
    /// оттенки — прозрачнее), остальные — полупрозрачный светлый фон. Возвращает также
    /// статистику покрытия плашки.
    /// </summary>
    public static PlateHighlight PlateHighlightBgra(SeparationRaster r, int plateIndex,
        double thresholdPercent = PlateThresholdPercent, double faintPercent = FaintTintPercent)
    {
        var d = r.Plates[plateIndex].Data;
        var bgra = new byte[r.Width * r.Height * 4];

        // Пороги в байтах 0–255; сравнение строгое «>».
        int thresholdByte = (int)Math.Floor(thresholdPercent * 2.55);
        // Never below the threshold byte, so the faint band cannot be inverted. A faint percent
        // under the threshold leaves it empty.
        int faintByte = Math.Max(thresholdByte, (int)Math.Floor(faintPercent * 2.55));
        long inked = 0, faint = 0, any = 0, sum = 0;
        int faintMax = 0, max = 0;
        // Подсветка и агрегация статистики — в одном параллельном проходе с локальными
        // аккумуляторами на поток.
        object gate = new();
        System.Threading.Tasks.Parallel.For(0, r.Height,
            () => new long[6],
            (y, _, acc) =>
        {
            int rowOff = y * r.Width;
            for (int x = 0; x < r.Width; x++)
            {
                int pi = rowOff + x;
                int v = d[pi];
                int o = pi * 4;
                acc[0] += v;
                if (v > acc[5]) acc[5] = v;
                if (v > 0) acc[1]++;
                if (v > thresholdByte)
                {
                    acc[2]++;
                    bool isFaint = v <= faintByte;
                    if (isFaint)
                    {
                        acc[3]++;
                        if (v > acc[4]) acc[4] = v;
                    }
                    // Premultiplied: краска — подсветка с непрозрачностью 50%,
                    // слабый оттенок — 28%.
                    double k = isFaint ? 0.28 : 0.5;
                    // The cast truncates. At k=0.5, 0x7B gives 61 and alpha 127. At 0.28, alpha is
                    // 71.
                    bgra[o] = (byte)(HlB * k);
                    bgra[o + 1] = (byte)(HlG * k);
                    bgra[o + 2] = (byte)(HlR * k);
                    bgra[o + 3] = (byte)(255 * k);
                }
                else
                {
                    // Фон — полупрозрачный белый.
                    bgra[o] = bgra[o + 1] = bgra[o + 2] = 184;
                    bgra[o + 3] = 184;
                }
            }
            return acc;
        }, acc =>
        {
            // Runs once per worker thread, so the lock is taken rarely.
            lock (gate)
            {
                sum += acc[0];
                any += acc[1];
                inked += acc[2];
                faint += acc[3];
                faintMax = Math.Max(faintMax, (int)acc[4]);
                max = Math.Max(max, (int)acc[5]);
            }
        });

        // At least 1, so an empty raster yields zero percentages instead of dividing by zero.
        double total = Math.Max(1, r.PixelCount);
        // sum/2.55/total is the mean coverage in percent; all pixels at 255 give 100. any minus
        // inked counts ink at or below the threshold.
        return new PlateHighlight(bgra, inked, inked * 100.0 / total,
            sum / 2.55 / total, faint * 100.0 / total, faintMax / 2.55,
            (any - inked) * 100.0 / total, max / 2.55,
            thresholdPercent, faintPercent);
    }
}
