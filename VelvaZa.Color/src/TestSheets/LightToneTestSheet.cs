/*
 * Builds a three-page CMYK test-sheet PDF in memory and writes it to disk. Write wraps the font in
 * a TtfFont and passes it to a Writer, then runs Page1–Page3, each against a fresh Canvas. The
 * Canvas appends PDF content operators to a StringBuilder, and the Writer stores that buffer as
 * one Flate stream per page. Canvas methods register graphic states, shadings and images on the
 * Writer by name. All pages share one resources object, which is reserved on the first Page call
 * and filled in by Build. Encode records every glyph drawn, so Build must run after the last page;
 * it then writes the font, page tree, catalog, xref and trailer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace VelvaZa.Color.TestSheets;

/// <summary>
/// Инструмент верификации VelvaZa — «Тест светлых тонов» (SRA3 320×450 мм): печатается и
/// оценивается реальным глазом на финальной машине/бумаге. Чистый DeviceCMYK (без DeviceN/Separation),
/// без ICC: значения плашек попадают в PDF как есть. Шкалы одного канала, поля на больших плоскостях,
/// смеси без нейтрального серого, вектор против растра одинаковых цветов, текст/линии, стыки
/// overprint и transparency, растяжки 0→15 % (плоская и с плато). PDF собирается прямо здесь:
/// шрифт — embedded TrueType Identity-H + ToUnicode.
/// </summary>
public static class LightToneTestSheet
{
    /// <summary>
    /// Sheet size in millimetres. HeightMm also sets the y-flip in each page's base transform, and
    /// both values give the MediaBox and TrimBox in points.
    /// </summary>
    public const double WidthMm = 320, HeightMm = 450;
    /// <summary>
    /// Section 1 draws one patch per entry: 15 patches at a 19.5 mm pitch from x = 22 put the last
    /// patch at 295–305 mm, inside the 320 mm width.
    /// </summary>
    public static readonly double[] Scale = { 0, 0.5, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 20 };
    /// <summary>
    /// The index order matches the component order of every colour array (C, M, Y, K), so Ch[i]
    /// labels component i.
    /// </summary>
    static readonly string[] Ch = { "C", "M", "Y", "K" };

    /// <summary>
    /// The font is parsed before any drawing, so a font without a (3,1) format-4 cmap throws before
    /// any output is written.
    /// </summary>
    public static void Write(string outPath, string fontPath)
    {
        var w = new Writer(new TtfFont(File.ReadAllBytes(fontPath)));
        w.Page(Page1); w.Page(Page2); w.Page(Page3);
        File.WriteAllBytes(outPath, w.Build());
    }

    static void Page1(Canvas c)
    {
        c.Text(10, 12, 11, "VelvaZa — тест воспроизводимости светлых тонов (лист 1/3: шкалы, поля, смеси)");
        c.Text(10, 18, 6.5, "SRA3 320×450 мм, чистый DeviceCMYK без ICC-преобразования. Печатать через рабочую очередь. Машина: ____________  Бумага: ____________  Растр/режим: ____________  Калибровка: ________  Дата: ________");
        c.Text(10, 22, 6.5, "Оценка: «не различаю / различаю, но неустойчиво / устойчиво». Поля 0 % — бумага для сравнения.");

        // All coordinates are millimetres measured down from the top edge, because Writer.Page
        // flips the y axis. A text y value is its baseline.
        double y = 32;
        c.Text(10, y, 8, "1. Одноканальные шкалы, %");
        y += 6;
        for (int ch = 0; ch < 4; ch++)
        {
            c.Text(10, y + 6.5, 9, Ch[ch]);
            for (int i = 0; i < Scale.Length; i++)
            {
                double x = 22 + i * 19.5;
                c.Text(x, y - 1.5, 7, F(Scale[i]));
                c.Rect(x, y + 1.5, 10, 10, One(ch, Scale[i]));
            }
            // The row pitch is 21 mm: the label sits at y − 1.5 and the 10 mm patch spans y + 1.5
            // to y + 11.5, which leaves a gap before the next row.
            y += 21;
        }

        y += 4;
        c.Text(10, y, 8, "2. Большие поля 40×40 мм (неоднородность), %");
        y += 6;
        // Six 40 mm fields at a 49 mm pitch from x = 22 end at 267 + 40 = 307 mm.
        double[] big = { 0, 2, 3, 5, 7, 10 };
        for (int ch = 0; ch < 4; ch++)
        {
            c.Text(10, y + 20, 9, Ch[ch]);
            for (int i = 0; i < big.Length; i++)
            {
                double x = 22 + i * 49;
                c.Text(x, y - 1.5, 7, Ch[ch] + " " + F(big[i]));
                c.Rect(x, y + 1.5, 40, 40, One(ch, big[i]));
            }
            y += 50;
        }

        y += 4;
        c.Text(10, y, 8, "3. Смеси (равные CMY — не нейтральный серый), %");
        y += 6;
        // Row draws the colours and moves y down by 21 through ref. The first row scales C3 M2 Y4
        // by 0.5 to 2.5, for example C4.5 M3 Y6 at 1.5×.
        Row(c, ref y, "C3M2Y4 и пропорц.", new[] { C(1.5, 1, 2, 0), C(3, 2, 4, 0), C(4.5, 3, 6, 0), C(6, 4, 8, 0), C(7.5, 5, 10, 0), C(4, 4, 4, 4) });
        Row(c, ref y, "C=M=Y", new[] { C(0, 0, 0, 0), C(2, 2, 2, 0), C(3, 3, 3, 0), C(5, 5, 5, 0), C(7, 7, 7, 0), C(10, 10, 10, 0) });
        Row(c, ref y, "Два канала", new[] { C(3, 3, 0, 0), C(3, 0, 3, 0), C(0, 3, 3, 0), C(5, 2, 0, 0), C(0, 5, 2, 0), C(2, 0, 5, 0), C(3, 0, 0, 3), C(5, 5, 0, 0) });
        Row(c, ref y, "K40 + C", new[] { C(0, 0, 0, 40), C(1, 0, 0, 40), C(2, 0, 0, 40), C(3, 0, 0, 40), C(5, 0, 0, 40), C(7, 0, 0, 40), C(10, 0, 0, 40) });
        Row(c, ref y, "K40 + M / Y", new[] { C(0, 2, 0, 40), C(0, 3, 0, 40), C(0, 5, 0, 40), C(0, 10, 0, 40), C(0, 0, 2, 40), C(0, 0, 3, 40), C(0, 0, 5, 40), C(0, 0, 10, 40) });
    }

    /// <summary>
    /// Draws the title at the left and up to eight 12 mm patches at a 33 mm pitch from x = 42. The
    /// eighth patch ends at 42 + 7·33 + 12 = 285 mm. Each patch is labelled with its non-zero
    /// channels.
    /// </summary>
    static void Row(Canvas c, ref double y, string title, double[][] colors)
    {
        c.Text(10, y + 7, 6.5, title);
        for (int i = 0; i < colors.Length; i++)
        {
            double x = 42 + i * 33;
            c.Text(x, y - 1.5, 7, Label(colors[i]));
            c.Rect(x, y + 1.5, 12, 12, colors[i]);
        }
        y += 21;
    }

    static void Page2(Canvas c)
    {
        c.Text(10, 12, 11, "VelvaZa — тест светлых тонов (лист 2/3: текст, линии, вектор/растр, растяжки, композиция)");

        // 4. Текст 6/8/10/12 pt.
        double[][] txt = { C(0, 0, 0, 3), C(0, 0, 0, 5), C(0, 0, 0, 7), C(0, 0, 0, 10), C(3, 0, 0, 0), C(5, 0, 0, 0), C(0, 5, 0, 0), C(0, 0, 5, 0), C(3, 2, 4, 0) };
        double y = 24;
        c.Text(10, y, 8, "4. Текст 6 / 8 / 10 / 12 pt"); y += 7;
        double[] sizes = { 6, 8, 10, 12 };
        foreach (var t in txt)
        {
            c.Text(10, y, 7, Label(t));
            for (int i = 0; i < sizes.Length; i++)
                c.Text(42 + i * 68, y + 0.5, sizes[i], $"Образец {sizes[i]:0} pt Ёж", t);
            y += 8;
        }

        // 5. Линии разной толщины: горизонталь, вертикаль, диагональ.
        y += 5; c.Text(10, y, 8, "5. Линии 0.1 / 0.15 / 0.2 / 0.3 / 0.5 мм: горизонталь, вертикаль, диагональ"); y += 6;
        double[] widths = { 0.1, 0.15, 0.2, 0.3, 0.5 };
        double[][] lines = { C(0, 0, 0, 3), C(0, 0, 0, 5), C(0, 0, 0, 10), C(5, 0, 0, 0), C(0, 5, 0, 0), C(0, 0, 5, 0), C(3, 2, 4, 0) };
        for (int i = 0; i < widths.Length; i++)
            c.Text(42 + i * 54, y, 7, widths[i].ToString(CultureInfo.InvariantCulture) + " мм");
        y += 4;
        foreach (var l in lines)
        {
            c.Text(10, y + 6, 7, Label(l));
            for (int i = 0; i < widths.Length; i++)
            {
                double x = 42 + i * 54;
                c.Line(x, y + 6, x + 20, y + 6, widths[i], l);                 // горизонталь
                c.Line(x + 26, y, x + 26, y + 12, widths[i], l);               // вертикаль
                c.Line(x + 32, y + 12, x + 44, y, widths[i], l);               // диагональ
            }
            y += 17;
        }

        // 6. Одинаковые цвета: вектор против растра 300 ppi.
        y += 4; c.Text(10, y, 8, "6. Одинаковые цвета: вектор (слева) и растр 300 ppi (справа)"); y += 6;
        double[][] patches = { C(0, 0, 0, 3), C(0, 0, 0, 5), C(0, 0, 0, 10), C(3, 0, 0, 0), C(0, 5, 0, 0), C(0, 0, 5, 0), C(3, 2, 4, 0) };
        for (int i = 0; i < patches.Length; i++)
        {
            double x = 10 + i * 43;
            c.Text(x, y, 7, Label(patches[i]) + "  В | Р");
            c.Rect(x, y + 3, 15, 15, patches[i]);                              // вектор
            // A 15 mm image at 300 ppi becomes round(177.17) = 177 pixels per side. It is filled
            // with the same CMYK values as the vector patch to its left.
            c.Image(x + 19, y + 3, 15, 15, patches[i], 300);                   // растр
        }
        y += 27;

        // 7. Растяжки: C/M/Y/K отдельно 0→15 %; плоская и с плато 4 %.
        c.Text(10, y, 8, "7. Растяжки 0→15 % и растяжка с плато (0→4 %, плато 4 %, 4→15 %)"); y += 6;
        for (int ch = 0; ch < 4; ch++)
        {
            c.Text(10, y + 5, 7, Ch[ch]);
            c.Text(22, y - 1, 7, "0 %"); c.Text(162, y - 1, 7, "15 %");
            // Each channel gets an axial shading from 0 % to 15 %, clipped to a 150 × 8 mm strip.
            c.Axial(22, y + 1, 150, 8, One(ch, 0), One(ch, 15));
            y += 14;
        }
        c.Text(10, y + 5, 6.5, "Плато K");
        c.Text(22, y - 1, 7, "0 %"); c.Text(67, y - 1, 7, "плато 4 %"); c.Text(162, y - 1, 7, "15 %");
        // Channel index 3 is K. The bounds 0.30 and 0.70 split the 150 mm strip at 45 mm and 105
        // mm: the ramp rises 0→4 % over x 22–67, stays at 4 % to x 127, then rises 4→15 % to x
        // 172. The "плато 4 %" label at x = 67 marks the start of the flat part.
        c.AxialPlateau(22, y + 1, 150, 8, 3, 0.30, 0.70, 4, 15);

        // Мягкая тень: радиальная K20→0.
        double cy = y - 56;
        // cy lies 56 mm above the current y, so the shadow sits in the right column beside the
        // gradients, which end at x = 172. The disc is centred at x = 255 with a 25 mm radius.
        c.Text(200, cy, 6.5, "Мягкая тень K 20→0 % (радиальная)");
        c.Radial(255, cy + 30, 25, C(0, 0, 0, 20));

        // 8. Композиция.
        y += 18; c.Text(10, y, 8, "8. Композиция"); y += 6;
        var k40 = C(0, 0, 0, 40); var c5 = C(5, 0, 0, 0); var c40 = C(40, 0, 0, 0);
        // Cell captures the current y. It places the label at column i with a 51 mm pitch and
        // hands bg the top-left corner of the 40 × 40 mm cell, 3 mm below the label.
        void Cell(int i, string label, Action<double, double> bg)
        {
            double x = 10 + i * 51;
            c.Text(x, y, 7, label);
            bg(x, y + 3);
        }
        Cell(0, "C5 на белом", (x, cy) => c.Rect(x + 8, cy + 8, 24, 24, c5));
        Cell(1, "C5 на K40, knockout", (x, cy) => { c.Rect(x, cy, 40, 40, k40); c.Rect(x + 8, cy + 8, 24, 24, c5); });
        // GSop sets OP, op and OPM 1. Under OPM 1, zero components of a DeviceCMYK fill leave the
        // inks beneath unchanged, so the K40 stays under the C5 square instead of being knocked
        // out.
        Cell(2, "C5 на K40, overprint (OPM 1)", (x, cy) => { c.Rect(x, cy, 40, 40, k40); c.Rect(x + 8, cy + 8, 24, 24, c5, overprint: true); });
        // An alpha of 0.10 registers and uses the ExtGState named GSa100.
        Cell(3, "C40, прозрачность 10 % на белом", (x, cy) => c.Rect(x + 8, cy + 8, 24, 24, c40, false, 0.10));
        Cell(4, "C40, 10 % на K40", (x, cy) => { c.Rect(x, cy, 40, 40, k40); c.Rect(x + 8, cy + 8, 24, 24, c40, false, 0.10); });
        Cell(5, "Белый текст на C5 / K5", (x, cy) =>
        {
            c.Rect(x, cy, 40, 18, c5);
            // All-zero CMYK text with no overprint knocks out the background, so the paper shows
            // through the letters.
            c.Text(x + 3, cy + 11, 12, "Белый", C(0, 0, 0, 0));
            c.Rect(x, cy + 22, 40, 18, C(0, 0, 0, 5));
            c.Text(x + 3, cy + 33, 12, "Белый", C(0, 0, 0, 0));
        });
    }

    static void Page3(Canvas c)
    {
        c.Text(10, 12, 11, "VelvaZa — тест светлых тонов (лист 3/3: размер плашки светлого составного серого)");
        c.Text(10, 18, 6.5, "Все плашки C8 M6 Y6 K0. «Большая плашка светлого составного серого» — если длина ≥ 50 мм и ширина ≥ 10 мм (настройки по умолчанию, оценка до спуска).");
        c.Text(10, 22, 6.5, "Ожидание при 50/10: 5×7, 20×20, 49×49, 5×200 и пустые рамки — без замечаний; 60×60, 50×10, 20×55 — предупреждение.");
        var g = C(8, 6, 6, 0);
        // P puts a 7 pt label 1.5 mm above the patch and fills the patch 1.5 mm below y, all in
        // the same C8 M6 Y6 grey.
        void P(double x, double y, double w, double h, string label) { c.Text(x, y - 1.5, 7, label); c.Rect(x, y + 1.5, w, h, g); }
        P(10, 34, 5, 7, "5×7");
        P(25, 34, 20, 20, "20×20");
        P(55, 34, 49, 49, "49×49");
        P(115, 34, 60, 60, "60×60");
        P(185, 34, 50, 10, "50×10");
        P(245, 34, 20, 55, "20×55");
        P(280, 34, 5, 200, "5×200");
        // Пустые рамки: контурная обводка 1 мм и кольцо-заливка 1 мм (knockout-контур многоугольника).
        c.Text(10, 113.5, 7, "Пустая рамка 100×100 мм, обводка 1 мм");
        // A stroke is centred on its path, so a 99 mm square at 10.5 with a 1 mm line has outer
        // edges at 10–110 mm: a 100 × 100 mm frame.
        c.StrokeRect(10.5, 115.5, 99, 99, 1, g);
        c.Text(125, 113.5, 7, "Пустая рамка 100×100 мм, заливка-кольцо 1 мм");
        // The outer box is 125–225 mm and the inner box is 126–224 mm. The even-odd fill paints
        // only the 1 mm band between them.
        c.Ring(125, 115, 100, 100, 1, g);
    }

    // --- модель данных ---
    static double[] C(double c, double m, double y, double k) => new[] { c, m, y, k };
    /// <summary>
    /// Returns a CMYK array with only channel ch set to v, for example One(3, 5) gives K5.
    /// </summary>
    static double[] One(int ch, double v) { var a = new double[4]; a[ch] = v; return a; }
    /// <summary>
    /// Prints at most two decimals with a dot and no trailing zeros: 0.5 → "0.5", 10 → "10".
    /// </summary>
    static string F(double v) => v.ToString("0.##", CultureInfo.InvariantCulture);
    static string Label(double[] c)
    {
        var parts = new List<string>();
        // Only channels above zero are named, so C(3, 2, 4, 0) becomes "C3 M2 Y4" and an all-zero
        // colour becomes "0".
        for (int i = 0; i < 4; i++) if (c[i] > 0) parts.Add(Ch[i] + F(c[i]));
        return parts.Count > 0 ? string.Join(" ", parts) : "0";
    }

    // --- контент страницы ---
    public sealed class Canvas
    {
        /// <summary>
        /// Holds the page's content operators. Writer.Page reads it after the draw callback
        /// returns.
        /// </summary>
        internal readonly StringBuilder S = new();
        internal readonly Writer W;
        public Canvas(Writer w) => W = w;

        static string N(double v) => v.ToString("0.####", CultureInfo.InvariantCulture);
        /// <summary>
        /// Converts percentages to the 0–1 operands of the k and K operators, for example 3 →
        /// "0.03" and 0.5 → "0.005".
        /// </summary>
        static string K(double[] c) => $"{N(c[0] / 100)} {N(c[1] / 100)} {N(c[2] / 100)} {N(c[3] / 100)}";

        /// <summary>
        /// q/Q scope the graphic state and colour to this one rectangle. GSop exists only after
        /// Writer.Page has run once, and alpha values below 1 register an ExtGState on the Writer.
        /// </summary>
        public void Rect(double x, double y, double w, double h, double[] c, bool overprint = false, double alpha = 1)
        {
            S.Append("q ");
            if (overprint) S.Append("/GSop gs ");
            if (alpha < 1) S.Append('/').Append(W.Alpha(alpha)).Append(" gs ");
            S.Append($"{K(c)} k {N(x)} {N(y)} {N(w)} {N(h)} re f Q\n");
        }

        public void Line(double x0, double y0, double x1, double y1, double width, double[] c)
            => S.Append($"q {K(c)} K {N(width)} w 0 J {N(x0)} {N(y0)} m {N(x1)} {N(y1)} l S Q\n");

        public void StrokeRect(double x, double y, double w, double h, double width, double[] c)
            => S.Append($"q {K(c)} K {N(width)} w 0 j {N(x)} {N(y)} {N(w)} {N(h)} re S Q\n");

        // Пустая многоугольная рамка-заливка: внешний + внутренний контуры, even-odd.
        public void Ring(double x, double y, double w, double h, double t, double[] c)
            => S.Append($"q {K(c)} k {N(x)} {N(y)} {N(w)} {N(h)} re {N(x + t)} {N(y + t)} {N(w - 2 * t)} {N(h - 2 * t)} re f* Q\n");

        /// <summary>
        /// Text defaults to K100. The point size is converted to millimetres (12 pt → 4.2333)
        /// because user space is in mm. The Tm matrix 1 0 0 −1 flips the glyphs upright against the
        /// inverted page y axis. The string goes out as hex glyph ids from Font.Encode.
        /// </summary>
        public void Text(double x, double y, double pt, string text, double[]? c = null)
        {
            c ??= new[] { 0.0, 0, 0, 100 };
            S.Append($"q {K(c)} k BT /F1 {N(pt * 25.4 / 72)} Tf 1 0 0 -1 {N(x)} {N(y)} Tm <{W.Font.Encode(text)}> Tj ET Q\n");
        }

        public void Image(double x, double y, double w, double h, double[] c, int ppi)
        {
            int pw = (int)Math.Round(w / 25.4 * ppi), ph = (int)Math.Round(h / 25.4 * ppi);
            string nm = W.FlatImage(pw, ph, c);
            // The matrix maps the unit image square to w × h. The negative height with origin y +
            // h places image row 0 at the top edge y under the flipped page axis.
            S.Append($"q {N(w)} 0 0 {N(-h)} {N(x)} {N(y + h)} cm /{nm} Do Q\n");
        }

        /// <summary>
        /// Writes the shading object directly and registers a resource name for it. The coordinates
        /// run along x only and are read in current user space, that is millimetres. The "re W n"
        /// clip limits painting to the rectangle, and without Extend nothing is painted beyond x
        /// and x + w.
        /// </summary>
        public void Axial(double x, double y, double w, double h, double[] c0, double[] c1)
        {
            int sh = W.Obj($"<< /ShadingType 2 /ColorSpace /DeviceCMYK /Coords [{N(x)} 0 {N(x + w)} 0] /Extend [false false] " +
                           $"/Function << /FunctionType 2 /Domain [0 1] /C0 [{K(c0)}] /C1 [{K(c1)}] /N 1 >> >>");
            S.Append($"q {N(x)} {N(y)} {N(w)} {N(h)} re W n /{W.Shading(sh)} sh Q\n");
        }

        /// <summary>
        /// A type 3 stitching function splits the domain at a and b. Encode maps each sub-range
        /// back to 0–1, so the three type 2 pieces give: zero→plateau, plateau held flat, then
        /// plateau→end, all on channel ch.
        /// </summary>
        public void AxialPlateau(double x, double y, double w, double h, int ch, double a, double b, double plateau, double end)
        {
            static string F2(double[] c0, double[] c1) => $"<< /FunctionType 2 /Domain [0 1] /C0 [{K(c0)}] /C1 [{K(c1)}] /N 1 >>";
            double[] clr = One(ch, plateau), zero = One(ch, 0), dst = One(ch, end);
            int f = W.Obj($"<< /ShadingType 2 /ColorSpace /DeviceCMYK /Coords [{N(x)} 0 {N(x + w)} 0] " +
                          $"/Function << /FunctionType 3 /Domain [0 1] /Functions [{F2(zero, clr)} {F2(clr, clr)} {F2(clr, dst)}] " +
                          $"/Bounds [{N(a)} {N(b)}] /Encode [0 1 0 1 0 1] >> >>");
            S.Append($"q {N(x)} {N(y)} {N(w)} {N(h)} re W n /{W.Shading(f)} sh Q\n");
        }

        /// <summary>
        /// t = 0 is the centre point with colour c and t = 1 is the circle of radius r with no ink.
        /// No clip is set, and with Extend false nothing is painted outside r.
        /// </summary>
        public void Radial(double cx, double cy, double r, double[] c)
        {
            int sh = W.Obj($"<< /ShadingType 3 /ColorSpace /DeviceCMYK /Coords [{N(cx)} {N(cy)} 0 {N(cx)} {N(cy)} {N(r)}] /Extend [false false] " +
                           $"/Function << /FunctionType 2 /Domain [0 1] /C0 [{K(c)}] /C1 [0 0 0 0] /N 1 >> >>");
            S.Append($"q /{W.Shading(sh)} sh Q\n");
        }
    }

    // --- PDF-писатель: Pages / Page / content stream / XObject Image / Shading / xref ---
    public sealed class Writer
    {
        internal readonly TtfFont Font;
        /// <summary>
        /// Object ids are 1-based: Obj appends and returns the new count, so the first object is id
        /// 1.
        /// </summary>
        readonly List<byte[]> _objs = new();              // objs[i] = id i+1
        readonly List<int> _pages = new();
        /// <summary>
        /// Each map takes a resource name to an object id. Build writes them all into the single
        /// shared resources dictionary.
        /// </summary>
        readonly Dictionary<string, int> _xobj = new(), _shading = new(), _gs = new();
        int _resId = -1;

        public Writer(TtfFont font) => Font = font;

        /// <summary>
        /// Latin1 maps each character below 256 to exactly one byte, so dictionary strings keep a
        /// one-to-one byte length.
        /// </summary>
        internal int Obj(string s) => Obj(Encoding.Latin1.GetBytes(s));
        internal int Obj(byte[] b) { _objs.Add(b); return _objs.Count; }

        /// <summary>
        /// Wraps data as a stream object. With flate on, the data is compressed with zlib, which is
        /// the format FlateDecode expects, and /Length is the compressed length.
        /// </summary>
        int Stream(string dict, byte[] data, bool flate = true)
        {
            if (flate)
            {
                using var ms = new MemoryStream();
                // The inner using disposes the ZLibStream before ms.ToArray, so the compressed
                // tail is flushed into ms first.
                using (var z = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Optimal))
                    z.Write(data);
                data = ms.ToArray();
            }
            var head = Encoding.Latin1.GetBytes($"<< {dict} /Length {data.Length}{(flate ? " /Filter /FlateDecode" : "")} >>\nstream\n");
            var tail = Encoding.Latin1.GetBytes("\nendstream");
            var all = new byte[head.Length + data.Length + tail.Length];
            int o = 0;
            head.CopyTo(all, o); o += head.Length;
            data.CopyTo(all, o); o += data.Length;
            tail.CopyTo(all, o); o += tail.Length;
            return Obj(all);
        }

        /// <summary>
        /// The name comes from the rounded alpha × 1000, so 0.10 gives "GSa100" and repeated calls
        /// reuse one object. It sets both fill (ca) and stroke (CA) opacity.
        /// </summary>
        internal string Alpha(double a)
        {
            string nm = "GSa" + ((int)Math.Round(a * 1000));
            if (!_gs.ContainsKey(nm)) _gs[nm] = Obj($"<< /Type /ExtGState /ca {a.ToString(CultureInfo.InvariantCulture)} /CA {a.ToString(CultureInfo.InvariantCulture)} >>");
            return nm;
        }

        /// <summary>
        /// The name is built from the object id, so every shading object gets its own distinct
        /// name.
        /// </summary>
        internal string Shading(int obj) { string nm = "Sh" + obj; _shading[nm] = obj; return nm; }

        /// <summary>
        /// Cached by size and colour: a 177 × 177 image of C(3, 2, 4, 0) is named
        /// "Im177x177_300_200_400_0". Each channel byte is round(v × 2.55), so 3 % → 8 and 4 % →
        /// 10. The same four bytes repeat for every pixel.
        /// </summary>
        internal string FlatImage(int w, int h, double[] c)
        {
            string nm = $"Im{w}x{h}_{string.Join("_", c.Select(v => (int)Math.Round(v * 100)))}";
            if (_xobj.ContainsKey(nm)) return nm;
            var px = new byte[w * h * 4];
            var one = c.Select(v => (byte)Math.Round(v * 2.55)).ToArray();
            for (int i = 0; i < w * h; i++) one.CopyTo(px, i * 4);
            _xobj[nm] = Stream($"/Type /XObject /Subtype /Image /Width {w} /Height {h} /ColorSpace /DeviceCMYK /BitsPerComponent 8", px);
            return nm;
        }

        public void Page(Action<Canvas> draw)
        {
            // The first call reserves a placeholder object for the shared resources and records
            // its id. Build overwrites it once every name is known. GSop is created here, so
            // overprint can be used on any page.
            if (_resId < 0) { Obj("null"); _resId = _objs.Count; _gs["GSop"] = Obj("<< /Type /ExtGState /OP true /op true /OPM 1 >>"); }
            var c = new Canvas(this);
            // Верх страницы = верх листа, единица — мм.
            double mm = 72.0 / 25.4;
            // Scales by 72/25.4 ≈ 2.834646 and flips y, then moves the origin to the top of the
            // 450 mm sheet (≈ 1275.591 pt). From here on a coordinate is in mm from the top-left
            // corner.
            c.S.Append($"{mm.ToString("0.######", CultureInfo.InvariantCulture)} 0 0 {(-mm).ToString("0.######", CultureInfo.InvariantCulture)} 0 {(HeightMm / 25.4 * 72).ToString("0.###", CultureInfo.InvariantCulture)} cm\n"); // 1 мм → 72/25.4 pt
            draw(c);
            // Only the content stream is created here. The page object that points to it is
            // created in Build.
            _pages.Add(Stream("", Encoding.Latin1.GetBytes(c.S.ToString())));
        }

        public byte[] Build()
        {
            string Dict(Dictionary<string, int> n) => string.Join(" ", n.Select(kv => $"/{kv.Key} {kv.Value} 0 R"));
            // The font objects are written only now, because the widths and ToUnicode map must
            // cover every glyph used on every page.
            int fontObj = Font.WriteObjects(this, (dict, data, flate) => Stream(dict, data, flate));
            _objs[_resId - 1] = Encoding.Latin1.GetBytes($"<< /Font << /F1 {fontObj} 0 R >> /ExtGState << {Dict(_gs)} >> " +
                                                         $"/XObject << {Dict(_xobj)} >> /Shading << {Dict(_shading)} >> >>");
            // Each page object is appended right after the current objects, so with N objects and
            // 3 pages the pages become N+1 to N+3 and Pages becomes N+4. This id is needed before
            // those objects exist.
            int pagesId = _objs.Count + _pages.Count + 1; // номер объекта Pages, идущего сразу за страницами
            var pages = new List<int>();
            double pw = WidthMm / 25.4 * 72, ph = HeightMm / 25.4 * 72;
            string box = $"[0 0 {pw.ToString("0.###", CultureInfo.InvariantCulture)} {ph.ToString("0.###", CultureInfo.InvariantCulture)}]";
            foreach (int cs in _pages)
                pages.Add(Obj($"<< /Type /Page /Parent {pagesId} 0 R /MediaBox {box} /TrimBox {box} /Resources {_resId} 0 R /Contents {cs} 0 R >>"));
            Obj($"<< /Type /Pages /Kids [{string.Join(" ", pages.Select(k => k + " 0 R"))}] /Count {pages.Count} >>");
            int catalog = Obj($"<< /Type /Catalog /Pages {pagesId} 0 R >>");
            int info = Obj("<< /Title (VelvaZa light tone test sheet SRA3) /Producer (VelvaZa) >>");

            using var ms = new MemoryStream();
            void Wr(string s) => ms.Write(Encoding.Latin1.GetBytes(s));
            // The second line holds bytes above 127, written through Latin1 as single bytes.
            Wr("%PDF-1.6\n%âãÏÓ\n");
            var offs = new long[_objs.Count];
            for (int i = 0; i < _objs.Count; i++)
            {
                // Each offset is recorded just before its "n 0 obj" header, because the xref must
                // point at that header.
                offs[i] = ms.Position;
                Wr($"{i + 1} 0 obj\n"); ms.Write(_objs[i]); Wr("\nendobj\n");
            }
            long xref = ms.Position;
            Wr($"xref\n0 {_objs.Count + 1}\n0000000000 65535 f \n");
            foreach (long o in offs) Wr($"{o:D10} 00000 n \n");
            Wr($"trailer\n<< /Size {_objs.Count + 1} /Root {catalog} 0 R /Info {info} 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return ms.ToArray();
        }
    }

    // --- минимальный TrueType-ридер: cmap(3,1) формат 4, hmtx, ToUnicode ---
    public sealed class TtfFont
    {
        readonly byte[] _d;
        /// <summary>
        /// Filled from the (3,1) subtable only. Glyph 0 results are never stored.
        /// </summary>
        readonly Dictionary<int, ushort> _cmap = new();       // codepoint → glyph index
        readonly ushort[] _adv;                               // advance, единиц em
        /// <summary>
        /// Filled by Encode and read by WriteObjects for the /W widths and the ToUnicode entries.
        /// </summary>
        readonly HashSet<ushort> _used = new();
        readonly Dictionary<ushort, int> _uni = new();        // glyph → codepoint (для ToUnicode)
        readonly int _upem;

        /// <summary>
        /// Reads the big-endian table directory: the table count is at offset 4 and the 16-byte
        /// records start at 12, with each table offset at +8. It then reads unitsPerEm (head + 18),
        /// numberOfHMetrics (hhea + 34) and numGlyphs (maxp + 4). If a required table is missing,
        /// the dictionary lookup throws.
        /// </summary>
        public TtfFont(byte[] data)
        {
            _d = data;
            var tab = new Dictionary<string, int>();
            int n = U16(4);
            for (int i = 0; i < n; i++) tab[Encoding.ASCII.GetString(_d, 12 + i * 16, 4)] = (int)U32(12 + i * 16 + 8);
            _upem = U16(tab["head"] + 18);
            int numH = U16(tab["hhea"] + 34), numG = U16(tab["maxp"] + 4);
            _adv = new ushort[numG];
            // Each hmtx entry is 4 bytes and begins with the advance. Glyphs past numberOfHMetrics
            // reuse the last entry's advance.
            for (int g = 0; g < numG; g++) _adv[g] = (ushort)U16(tab["hmtx"] + 4 * Math.Min(g, numH - 1));
            int cm = tab["cmap"], sub = -1;
            // Encoding records of 8 bytes follow the 4-byte cmap header. If several records are
            // (3,1), the last one wins.
            for (int i = 0, m = U16(cm + 2); i < m; i++)
                if (U16(cm + 4 + i * 8) == 3 && U16(cm + 6 + i * 8) == 1) sub = cm + (int)U32(cm + 8 + i * 8);
            if (sub < 0 || U16(sub) != 4) throw new InvalidDataException("font has no Unicode BMP cmap (3,1,4)");
            // Format 4 layout: segCountX2 at +6 and endCode at +14, then a 2-byte pad, then
            // startCode, idDelta and idRangeOffset, each seg × 2 bytes long.
            int seg = U16(sub + 6) / 2, ec = sub + 14, sc = ec + seg * 2 + 2, deC = sc + seg * 2, ro = deC + seg * 2;
            for (int s = 0; s < seg; s++)
            {
                int end = U16(ec + s * 2), start = U16(sc + s * 2), delta = (short)U16(deC + s * 2), off = U16(ro + s * 2);
                // Code point 0xFFFF is skipped, which excludes the closing sentinel segment.
                for (int cp = start; cp <= end && cp != 0xFFFF; cp++)
                {
                    // + binds tighter than &, so with no range offset the glyph is (cp + delta)
                    // mod 65536, for example 65 − 29 = 36. Otherwise idRangeOffset is relative to
                    // its own slot, and the glyph id is read from the array it points to.
                    int g = off == 0 ? cp + delta & 0xFFFF : U16(ro + s * 2 + off + (cp - start) * 2);
                    if (off != 0 && g != 0) g = g + delta & 0xFFFF;
                    if (g != 0) _cmap[cp] = (ushort)g;
                }
            }
        }

        int U16(int o) => (_d[o] << 8) | _d[o + 1];
        uint U32(int o) => (uint)(_d[o] << 24 | _d[o + 1] << 16 | _d[o + 2] << 8 | _d[o + 3]);

        internal string Encode(string s)
        {
            var sb = new StringBuilder();
            foreach (var r in s.EnumerateRunes())
            {
                // Unmapped characters become glyph 0. Each glyph id is written as 4 hex digits,
                // which Identity-H uses directly as the CID.
                ushort g = _cmap.TryGetValue(r.Value, out var gg) ? gg : (ushort)0;
                // If two code points share a glyph, the later one overwrites the earlier in the
                // ToUnicode map.
                _used.Add(g); _uni[g] = r.Value;
                sb.Append(g.ToString("X4"));
            }
            return sb.ToString();
        }

        /// <summary>Пишет Type0/CIDFontType2 (TrueType внутри FontFile2, Identity) + ToUnicode; возвращает id шрифта.</summary>
        internal int WriteObjects(Writer w, Func<string, byte[], bool, int> stream)
        {
            // The whole font file is embedded, and /Length1 gives its uncompressed size.
            int fontFile = stream($"/Length1 {_d.Length}", _d, true);
            int desc = w.Obj($"<< /Type /FontDescriptor /FontName /PMLabel /Flags 32 /FontBBox [-600 -300 2000 1100] " +
                             $"/ItalicAngle 0 /Ascent 900 /Descent -220 /CapHeight 700 /StemV 80 /FontFile2 {fontFile} 0 R >>");
            // Widths are given only for used glyphs, in ascending order, and scaled to 1000 units
            // per em: an advance of 1229 at 2048 upem becomes round(600.1) = 600.
            var wArr = string.Join(" ", _used.Order().Select(g => $"{g} [{(int)Math.Round(_adv[Math.Min(g, _adv.Length - 1)] * 1000.0 / _upem)}]"));
            int cid = w.Obj($"<< /Type /Font /Subtype /CIDFontType2 /BaseFont /PMLabel /CIDSystemInfo << /Registry (Adobe) /Ordering (Identity) /Supplement 0 >> " +
                            $"/FontDescriptor {desc} 0 R /CIDToGIDMap /Identity /DW 1000 /W [{wArr}] >>");
            var cmap = new StringBuilder("/CIDInit /ProcSet findresource begin 12 dict begin begincmap " +
                "/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def /CMapName /PM-UCS def " +
                "/CMapType 2 def 1 begincodespacerange <0000> <FFFF> endcodespacerange\n");
            // Only BMP code points are written, because each destination is a single 4-digit hex
            // code.
            var uni = _uni.Where(kv => kv.Value <= 0xFFFF).ToList();
            // Entries are emitted in blocks of at most 100, the limit for one beginbfchar section.
            for (int i = 0; i < uni.Count; i += 100)
            {
                var part = uni.Skip(i).Take(100).ToList();
                cmap.Append($"{part.Count} beginbfchar\n");
                foreach (var (g, cp) in part) cmap.Append($"<{g:X4}> <{cp:X4}>\n");
                cmap.Append("endbfchar\n");
            }
            cmap.Append("endcmap CMapName currentdict /CMap defineresource pop end end");
            int tu = stream("", Encoding.ASCII.GetBytes(cmap.ToString()), true);
            // This top-level Type0 font is the object that the shared resources dictionary names
            // /F1.
            return w.Obj($"<< /Type /Font /Subtype /Type0 /BaseFont /PMLabel /Encoding /Identity-H /DescendantFonts [{cid} 0 R] /ToUnicode {tu} 0 R >>");
        }
    }

}
