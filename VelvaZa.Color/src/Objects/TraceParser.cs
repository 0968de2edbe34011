/*
 * Parses a line-oriented XML-like trace dump into a list of pages, each holding the objects
 * painted on it in operator order. Every line is matched only for a leading opening or closing
 * tag. State keeps page-scoped stacks of clips, groups, tiles, layers and soft-mask definitions. A
 * Pending collects the device-space extents of a path or text element until its closing tag. Emit
 * then clips each paint's raw extent by the top clip and the page box, inherits group properties,
 * and appends a PaintedObject, while clip elements push an intersected rectangle instead.
 */
using System.Globalization;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace VelvaZa.Color.Objects;

/// <summary>
/// mupdf 위에서 도는 <c>objtrace</c> CLI 가 찍어내는 객체 스트림 파서. 포맷 — page/set_default_colorspaces/
/// fill_path·fill_image·fill_shade·…/pop_clip/<c>&lt;group alpha=… knockout=… blendmode=…&gt;</c>/
/// tile/layer. 연산자 순서대로 읽으므로 clip 스택(<c>&lt;clip_path/&gt;</c>, <c>&lt;clip_mask&gt;</c> …
/// push/pop)과 그룹 중첩이 그대로 유지된다.
/// </summary>
/// <remarks>
/// 객체의 BBox는 원시 외연을 클립 스택 교집합과 페이지 박스로 잘라 계산하고, 투명 그룹 속성은
/// 바깥 그룹에서 상속한다.
/// </remarks>
public static partial class TraceParser
{
    /// <summary>한 객체가 모을 수 있는 칠해진 부분의 상한 — 넘으면 부분 목록을 버리고 bbox 로만 판정한다.</summary>
    public const int MaxParts = 64;

    /// <summary>경로 명령의 점 속성 이름 쌍(x/y, x1/y1, x2/y2, x3/y3).</summary>
    private static readonly (string X, string Y)[] s_pointKeys = [("x", "y"), ("x1", "y1"), ("x2", "y2"), ("x3", "y3")];

    /// <summary>
    /// 덤프 텍스트 전체를 파싱한다.
    /// 포맷은 줄 단위 XML — 표준 XmlReader가 아니라 줄 기반으로 읽는다.
    /// </summary>
    public static List<PageObjects> Parse(string traceText) => Parse(new StringReader(traceText));

    /// <summary>
    /// 스트리밍 파싱 — dump 를 줄 단위로 직접 읽는다. 상태는 forward-only 라 줄 스트리밍으로 충분하다.
    /// </summary>
    public static List<PageObjects> Parse(System.IO.TextReader reader, CancellationToken ct = default)
    {
        // A fresh State per call, so parses never share stacks or page lists.
        var state = new State();
        string? line;
        var n = 0;
        while ((line = reader.ReadLine()) != null)
        {
            // 취소 확인 주기 — 4096은 power-of-two 라 &4095==0 으로 모듈로보다 가볍다
            if ((++n & 4095) == 0)
                ct.ThrowIfCancellationRequested();
            state.Line(line);
        }

        // Flushes the last page when the dump ends without a closing page tag; after a closing tag
        // _page is already null, so nothing is added twice.
        state.FinishPage();
        return state.Pages;
    }

    /// <summary>
    /// Collects name/value pairs from one line; when a name repeats, TryAdd keeps the first value,
    /// and values are returned without entity decoding.
    /// </summary>
    internal static Dictionary<string, string> Attrs(string line)
    {
        var d = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (Match m in AttrRegex().Matches(line)) d.TryAdd(m.Groups[1].Value, m.Groups[2].Value);
        return d;
    }

    /// <summary>
    /// Returns the fallback for null, unparseable, NaN or infinite input; the invariant culture
    /// makes "1.5" parse the same under any locale.
    /// </summary>
    internal static double Num(string? s, double fallback)
        => s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) && double.IsFinite(v) ? v : fallback;

    /// <summary>
    /// Unparseable or non-finite tokens are dropped rather than kept as gaps, so positions shift:
    /// "1 x 3" yields [1, 3].
    /// </summary>
    internal static double[] Numbers(string s) => [.. s.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(t => Num(t, double.NaN)).Where(double.IsFinite)];

    /// <summary>
    /// Falls back to identity when the attribute is missing or yields fewer than six finite
    /// numbers; numbers past the sixth are ignored.
    /// </summary>
    internal static Matrix2D MatrixAttr(Dictionary<string, string> a, string key)
    {
        if (!a.TryGetValue(key, out var v)) return Matrix2D.Identity;
        var n = Numbers(v);
        return n.Length < 6 ? Matrix2D.Identity : new Matrix2D(n[0], n[1], n[2], n[3], n[4], n[5]);
    }

    /// <summary>
    /// Normalises corner order, so "10 20 0 5" becomes (0, 5, 10, 20); fewer than four finite
    /// numbers gives null.
    /// </summary>
    internal static RectD? RectAttr(Dictionary<string, string> a, string key)
    {
        if (!a.TryGetValue(key, out var v)) return null;
        var n = Numbers(v);
        return n.Length < 4 ? null : new RectD(Math.Min(n[0], n[2]), Math.Min(n[1], n[3]), Math.Max(n[0], n[2]), Math.Max(n[1], n[3]));
    }

    /// <summary>
    /// Captures an optional closing slash and the tag name at the start of the line after
    /// whitespace; Line ignores lines where this fails.
    /// </summary>
    [GeneratedRegex(@"^\s*<(/?)([A-Za-z_]\w*)")]
    private static partial Regex TagRegex();

    /// <summary>
    /// The lazy value ends only at a quote followed by another name=", an optional slash and &gt;,
    /// or the end of the line.
    /// </summary>
    [GeneratedRegex(@"(\w+)=""(.*?)""(?=\s+\w+=""|\s*/?>|\s*$)")]
    private static partial Regex AttrRegex();

    /// <summary>
    /// Requires x, y and adv in exactly this order, separated by whitespace; other glyph lines are
    /// skipped by AddGlyph.
    /// </summary>
    [GeneratedRegex(@"\sx=""([^""]*)""\s+y=""([^""]*)""\s+adv=""([^""]*)""")]
    private static partial Regex GlyphRegex();

    [GeneratedRegex(@"\sunicode=""([^""]*)""")]
    private static partial Regex UnicodeRegex();

    /// <summary>
    /// One open group: Transparent marks a non-unit alpha, an active blend or knockout, and Ordinal
    /// is its page-local opening number used for LayoutGroup.
    /// </summary>
    private sealed class Group(bool transparent,
        string? blend,
        double alpha = 1,
        int ordinal = 0,
        RectD bbox = default)
    {
        public bool Transparent = transparent;
        public string? Blend = blend;
        public double Alpha = alpha;
        public int Ordinal = ordinal;
        public RectD BBox = bbox; // bbox 속성 — 없으면 Infinite
    }

    /// <summary>
    /// Rect is already intersected with every enclosing clip by PushClip, so only the top entry
    /// needs reading.
    /// </summary>
    private sealed class Clip(RectD rect, bool softMask)
    {
        public RectD Rect = rect;
        public bool SoftMask = softMask; // 이 계층 아래 객체는 soft mask 아래에 있다
    }

    /// <summary>
    /// An open path or text element: its tag and attributes, the transform from user to device
    /// space, the overall extent, and candidate painted parts.
    /// </summary>
    private sealed class Pending
    {
        public required string Tag;
        public required Dictionary<string, string> Attrs;
        public Matrix2D Ctm;

        /// <summary>
        /// Infinities mean no point yet; Box reports Empty while MinX exceeds MaxX.
        /// </summary>
        public double MinX = double.PositiveInfinity, MinY = double.PositiveInfinity, MaxX = double.NegativeInfinity, MaxY = double.NegativeInfinity;
        /// <summary>
        /// Set to null once MaxParts is exceeded and never restored, so later parts of the same
        /// object are not collected.
        /// </summary>
        public List<RectD>? Parts = [];
        /// <summary>
        /// Bounds of the part in progress, reset by each ClosePart.
        /// </summary>
        private double _px0 = double.PositiveInfinity, _py0 = double.PositiveInfinity, _px1 = double.NegativeInfinity, _py1 = double.NegativeInfinity;

        // 텍스트는 글리프 단위로 칠해지지만 bbox 는 run 전체라, run 안 글자 사이 여백이 "안 칠해진 구멍" 으로 오판된다
        // 실제 칠해진 후보(글리프·경로) 단위로 part 를 모은다 — 구멍 계산을 정밀화해도 bbox 는 그대로(히트 로직 불변)
        public double TrmA = 1, TrmB, TrmC, TrmD = 1;
        /// <summary>
        /// Stays null until the first glyph arrives.
        /// </summary>
        public StringBuilder? Text;

        /// <summary>
        /// Updates both the whole-object extent and the current part with one point.
        /// </summary>
        public void AddDevice(double x, double y)
        {
            if (x < MinX) MinX = x;
            if (x > MaxX) MaxX = x;
            if (y < MinY) MinY = y;
            if (y > MaxY) MaxY = y;
            if (x < _px0) _px0 = x;
            if (x > _px1) _px1 = x;
            if (y < _py0) _py0 = y;
            if (y > _py1) _py1 = y;
        }

        public void AddUser(double x, double y)
        {
            var (ux, uy) = Ctm.Apply(x, y);
            AddDevice(ux, uy);
        }

        public RectD Box => MinX > MaxX ? RectD.Empty : new RectD(MinX, MinY, MaxX, MaxY);

        /// <summary>
        /// Ends the current part; an empty part is skipped. With mergeRuns, a glyph whose top and
        /// bottom lie within 20% of the previous part's height and whose x range comes within one
        /// height of it is unioned into that part.
        /// </summary>
        public void ClosePart(bool mergeRuns = false)
        {
            if (_px0 > _px1) return;
            var r = new RectD(_px0, _py0, _px1, _py1);
            _px0 = _py0 = double.PositiveInfinity;
            _px1 = _py1 = double.NegativeInfinity;
            if (Parts == null) return;
            if (mergeRuns && Parts.Count > 0)
            {
                var last = Parts[^1];
                // The 0.1 floor keeps a flat previous part from giving zero slack. Example: last
                // part y 0..10 gives height 10 and slack 2, so a glyph at y 1..11 joins the run if
                // its x range reaches within 10 of the last part.
                var height = Math.Max(last.Y1 - last.Y0, 0.1);
                var slack = height * 0.2;
                var sameRun = Math.Abs(r.Y0 - last.Y0) <= slack && Math.Abs(r.Y1 - last.Y1) <= slack;
                var touching = r.X0 <= last.X1 + height && r.X1 >= last.X0 - height;
                if (sameRun && touching)
                {
                    Parts[^1] = last.Union(r);
                    return;
                }
            }

            Parts.Add(r);
            if (Parts.Count > MaxParts) Parts = null; // 폴백: 개별 후보가 아닌 bbox 자체로 판정
        }
    }

    /// <summary>
    /// 덤프 줄을 페이지별 객체 목록으로 재구성하는 상태 머신. 클립·그룹·타일·레이어 스택과 순번은
    /// 페이지 범위라 페이지 경계에서 리셋한다.
    /// </summary>
    private sealed class State
    {
        public readonly List<PageObjects> Pages = [];
        private readonly List<Clip> _clips = [];
        private readonly List<Group> _groups = [];
        private readonly List<RectD> _tiles = [];
        private readonly List<string> _layers = [];
        private readonly List<RectD> _maskBoxes = [];

        private PageObjects? _page;
        private int _maskDefDepth; // <clip_mask>…</clip_mask> 정의 안 객체는 방출하지 않는다
        private Pending? _pending;
        private int _index, _groupSeq;

        /// <summary>
        /// Dispatches one dump line: closing tags go to End, child tags feed the pending element,
        /// and other tags change page state.
        /// </summary>
        public void Line(string line)
        {
            var m = TagRegex().Match(line);
            if (!m.Success) return;
            var closing = m.Groups[1].Length > 0;
            var tag = m.Groups[2].Value;
            if (closing)
            {
                End(tag);
                return;
            }

            // Trimmed first so trailing whitespace after "/>" still counts as self-closing.
            var selfClosing = line.TrimEnd().EndsWith("/>", StringComparison.Ordinal);

            // 경로·텍스트 자식: 경로 명령, <span .../>(trm 에서 런 방향만 취한다), <g .../>(글리프)
            if (_pending != null)
                switch (tag)
                {
                    // While an element is pending, these child tags update it and return; any
                    // other tag falls through to the main switch below.
                    case "moveto":
                        // 하위경로(moveto 구간) 분리 — 한 글자의 외곽선+내부 윤곽이 하나의 bbox 가 되면
                        // 글리프 사이 폭이 채워져 틈이 객체로 잡힌다
                        _pending.ClosePart();
                        AddPathPoints(_pending, line);
                        return;
                    case "lineto":
                    case "quadto":
                    case "curveto":
                        AddPathPoints(_pending, line);
                        return;
                    // Adds no point because the segment returns to a point already recorded.
                    case "closepath":
                        return;
                    case "span":
                        var attrs = Attrs(line);
                        // Only the first four numbers are taken; a missing or shorter trm keeps
                        // the earlier values, which start as identity.
                        if (attrs.TryGetValue("trm", out var trm))
                        {
                            var t = Numbers(trm);
                            if (t.Length >= 4)
                            {
                                _pending.TrmA = t[0];
                                _pending.TrmB = t[1];
                                _pending.TrmC = t[2];
                                _pending.TrmD = t[3];
                            }
                        }

                        return;
                    case "g":
                        AddGlyph(_pending, line);
                        return;
                }

            switch (tag)
            {
                case "page":
                    // A new page tag flushes the previous page, so pages without closing tags
                    // still stay separate.
                    FinishPage();
                    var pa = Attrs(line);
                    // The page number stays 0 when the attribute is missing or not an integer.
                    int.TryParse(pa.GetValueOrDefault("number"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var number);
                    // 페이지 박스(원시 MediaBox) — 객체 외연을 이 안으로 자른다
                    var pb = RectAttr(pa, "mediabox");
                    // An Empty page box is read by Emit as no page limit.
                    _page = new PageObjects { Page = number, PageBox = pb ?? RectD.Empty };
                    _index = 0; // 순번은 페이지 국소 — 페이지 경계에서 리셋
                    _groupSeq = 0;
                    return;
                case "set_default_colorspaces":
                    if (_page == null) return;
                    var dc = Attrs(line);
                    // 기본 색공간 매핑 — 객체의 substitute 후보는 이걸 참조한다
                    _page.DefaultGray = dc.GetValueOrDefault("gray");
                    _page.DefaultRgb = dc.GetValueOrDefault("rgb");
                    _page.DefaultCmyk = dc.GetValueOrDefault("cmyk");
                    // OutputIntent
                    _page.OutputIntent = dc.GetValueOrDefault("oi");
                    return;

                case "fill_path" or "clip_path" or "fill_text" or "clip_text"
                    or "stroke_path" or "stroke_text" or "ignore_text"
                    or "clip_stroke_path" or "clip_stroke_text":
                    var a = Attrs(line);
                    // A missing transform gives identity, so points stay in their written
                    // coordinates.
                    _pending = new Pending { Tag = tag, Attrs = a, Ctm = MatrixAttr(a, "transform") };
                    // A self-closing paint has no points, so it finishes with an Empty box.
                    if (selfClosing) End(tag); // <fill_path/>
                    return;

                case "fill_image" or "fill_image_mask":
                    var ia = Attrs(line);
                    // The image extent is the unit square mapped through the image transform.
                    var iraw = MatrixAttr(ia, "transform").TransformRect(new RectD(0, 0, 1, 1));
                    Emit(tag == "fill_image" ? PaintKind.Image : PaintKind.ImageMask, ia, iraw);
                    return;
                case "fill_shade":
                    var sa = Attrs(line);
                    Emit(PaintKind.Shading, sa, RectD.Infinite); // 외연은 클립·페이지 박스로 정해진다
                    return;
                case "clip_image_mask":
                    var ca = Attrs(line);
                    // Image-mask clips push at once and are not marked as soft masks.
                    PushClip(MatrixAttr(ca, "transform").TransformRect(new RectD(0, 0, 1, 1)), false);
                    return;
                case "clip_mask":
                    // <clip_mask> — soft mask(SMask) clip
                    var xa = Attrs(line);
                    // Objects drawn until the matching close are only counted; the saved bbox, or
                    // Infinite, is pushed as a soft-mask clip at the closing tag.
                    _maskDefDepth++;
                    _maskBoxes.Add(RectAttr(xa, "bbox") ?? RectD.Infinite);
                    return;
                case "pop_clip":
                    // A pop with no clip open is ignored.
                    if (_clips.Count > 0) _clips.RemoveAt(_clips.Count - 1);
                    return;
                case "group":
                    var ga = Attrs(line);
                    var alpha = Num(ga.GetValueOrDefault("alpha"), 1);
                    var blend = ga.GetValueOrDefault("blendmode");
                    var knockout = ga.GetValueOrDefault("knockout") == "1";
                    // Normal 블렌드는 블렌드가 없는 것과 같다
                    var blendActive = blend != null && !blend.Equals("Normal", StringComparison.OrdinalIgnoreCase);
                    // Example: alpha 0.5 with blendmode Normal is transparent with Blend null;
                    // Multiply at alpha 1 is transparent with Blend Multiply.
                    _groups.Add(new Group(alpha < 0.999 || blendActive || knockout, blendActive ? blend : null, alpha, ++_groupSeq, RectAttr(ga, "bbox") ?? RectD.Infinite));
                    return;
                case "tile":
                    // 패턴 타일 — 자식 객체의 외연은 타일 영역(area 를 transform 으로 옮긴 것)으로 대체된다
                    var ta = Attrs(line);
                    var tarea = RectAttr(ta, "area") ?? RectD.Infinite;
                    var tform = MatrixAttr(ta, "transform");
                    // An infinite area stays infinite and later leaves child extents unchanged.
                    _tiles.Add(tarea.IsInfinite ? tarea : tform.TransformRect(tarea));
                    return;
                case "layer":
                    var la = Attrs(line);
                    _layers.Add(la.GetValueOrDefault("name") ?? "");
                    // A self-closing layer is pushed and popped at once, so it names no object.
                    if (selfClosing) _layers.RemoveAt(_layers.Count - 1);
                    break;
            }
        }

        // ── 종료 태그 ────────────────────────────────────────────────────────────────

        private void End(string tag)
        {
            switch (tag)
            {
                case "fill_path" or "clip_path" or "fill_text" or "clip_text"
                    or "stroke_path" or "stroke_text" or "ignore_text"
                    or "clip_stroke_path" or "clip_stroke_text":
                    FinishPending(tag);
                    return;
                case "clip_mask":
                    // The depth guard keeps _maskBoxes in step, so an unmatched close pops
                    // nothing.
                    if (_maskDefDepth > 0)
                    {
                        _maskDefDepth--;
                        var box = _maskBoxes[^1];
                        _maskBoxes.RemoveAt(_maskBoxes.Count - 1);
                        PushClip(box, true);
                    }

                    return;
                case "group":
                    if (_groups.Count > 0) _groups.RemoveAt(_groups.Count - 1);
                    return;
                case "tile":
                    if (_tiles.Count > 0) _tiles.RemoveAt(_tiles.Count - 1);
                    return;
                case "layer":
                    if (_layers.Count > 0) _layers.RemoveAt(_layers.Count - 1);
                    return;
                case "page":
                    FinishPage();
                    return;
            }
        }

        private void FinishPending(string tag)
        {
            // Pending is cleared before the tag check, so a mismatched close drops the element
            // without emitting it.
            var p = _pending;
            _pending = null;
            if (p == null || p.Tag != tag) return;
            // Closes the last run; text tags merge it into the previous part when it lines up.
            p.ClosePart(tag.EndsWith("_text", StringComparison.Ordinal)); // 마지막 run
            var raw = p.Box;
            // A single part adds nothing beyond the box, so it is dropped.
            List<RectD>? parts = p.Parts is { Count: > 1 } ? p.Parts : null;
            if ((tag == "stroke_path" || tag == "clip_stroke_path" || tag == "stroke_text" || tag == "clip_stroke_text") && p.MinX <= p.MaxX)
            {
                // 스트로크는 선 두께의 절반만큼 외연이 넓어진다 — 부분 후보도 같은 기준
                var hw = Math.Max(Num(p.Attrs.GetValueOrDefault("linewidth"), 1) * p.Ctm.Expansion, 0.5) / 2;
                raw = new RectD(p.MinX - hw, p.MinY - hw, p.MaxX + hw, p.MaxY + hw);
                if (parts != null)
                    for (var i = 0; i < parts.Count; i++)
                    {
                        var r = parts[i];
                        parts[i] = new RectD(r.X0 - hw, r.Y0 - hw, r.X1 + hw, r.Y1 + hw);
                    }
            }

            switch (tag)
            {
                case "fill_path":
                    Emit(PaintKind.Fill, p.Attrs, raw, parts: parts);
                    return;
                case "stroke_path":
                    Emit(PaintKind.Stroke, p.Attrs, raw, parts: parts);
                    return;
                case "fill_text":
                    Emit(PaintKind.Text, p.Attrs, raw, p.Text?.ToString(), parts);
                    return;
                case "stroke_text":
                    Emit(PaintKind.StrokeText, p.Attrs, raw, p.Text?.ToString(), parts);
                    return;
                case "ignore_text":
                    // 보이지 않는 텍스트 — 방출하지 않는다
                    return;
                case "clip_path" or "clip_text" or "clip_stroke_path" or "clip_stroke_text":
                    // Clip shapes, widened when stroked, become a new hard clip instead of an
                    // object.
                    PushClip(raw, false); // 클립 객체의 외형을 새 클립 계층으로 쌓는다
                    return;
            }
        }

        private void PushClip(RectD rect, bool softMask)
        {
            // Each entry stores the running intersection and inherits the soft-mask flag from the
            // one below it.
            var prev = _clips.Count > 0 ? _clips[^1].Rect : RectD.Infinite;
            _clips.Add(new Clip(prev.Intersect(rect), softMask || (_clips.Count > 0 && _clips[^1].SoftMask)));
        }

        private void Emit(PaintKind kind, Dictionary<string, string> a, RectD raw, string? text = null, List<RectD>? parts = null)
        {
            // Paints before any page tag are dropped.
            if (_page == null) return;
            // clip_mask 정의 안 객체는 마스크 생성 객체라 방출하지 않고 계수만 한다
            if (_maskDefDepth > 0)
            {
                _page.MaskContentObjects++;
                return;
            }

            // 패턴 타일 자식은 타일 좌표계 외연 — 현재 타일 외연으로 치환
            if (_tiles.Count > 0 && !_tiles[^1].IsInfinite)
            {
                raw = _tiles[^1];
                parts = null;
            }

            var clip = _clips.Count > 0 ? _clips[^1].Rect : RectD.Infinite;
            // 현재 클립과 페이지 박스 안으로 자른다(페이지 박스가 없으면 클립만)
            var page = _page.PageBox.IsEmpty ? RectD.Infinite : _page.PageBox;
            var c = raw.Intersect(clip).Intersect(page);
            // Infinite extents, such as shadings, take the clipped extent so RawBBox stays finite
            // when the clip or page box is finite.
            if (raw.IsInfinite) raw = c; // 무한 외연(셰이딩 등)은 잘린 외연으로 대신한다
            // Parts are clipped the same way, empty ones removed, and all dropped when the object
            // itself clips away.
            parts = parts != null && !c.IsEmpty ? parts.Select(r => r.Intersect(clip).Intersect(page)).Where(r => !r.IsEmpty).ToList() : null;
            if (parts is { Count: <= 1 }) parts = null;

            var box = ColorSpaceDescriptor.Parse(a.GetValueOrDefault("colorspace"));
            Group? owner = null;
            // The innermost group with an active blend supplies BlendMode.
            for (var i = _groups.Count - 1; i >= 0; i--)
                if (_groups[i].Blend != null)
                {
                    owner = _groups[i];
                    break;
                }

            var groupAlpha = 1.0;
            // Alphas of every open group multiply, so nested 0.5 and 0.8 give 0.4.
            foreach (var g in _groups) groupAlpha *= Math.Clamp(g.Alpha, 0, 1);
            var pageArea = page.IsInfinite ? double.PositiveInfinity : page.Width * page.Height;
            int? layoutGroup = null;
            // LayoutGroup is the outermost group with a finite bbox under 95% of the page area;
            // without a page box any finite bbox qualifies.
            foreach (var g in _groups)
                if (!g.BBox.IsInfinite && g.BBox.Width * g.BBox.Height < 0.95 * pageArea)
                {
                    layoutGroup = g.Ordinal;
                    break;
                }

            // Index counts only emitted objects, so mask content and clips leave no gaps.
            _page.Objects.Add(new PaintedObject
            {
                Index = _index++,
                GroupAlpha = groupAlpha,
                LayoutGroup = layoutGroup,
                Kind = kind,
                ColorSpace = box,
                Color = a.GetValueOrDefault("color"),
                Alpha = Num(a.GetValueOrDefault("alpha"), 1),
                Overprint = a.GetValueOrDefault("op") == "1",
                OverprintMode = (int)Num(a.GetValueOrDefault("opm"), 0),
                BBox = c,
                RawBBox = raw,
                Parts = parts,
                GroupDepth = _groups.Count,
                InTransparencyGroup = _groups.Any(g => g.Transparent), // PDF 스펙 상속
                BlendMode = owner?.Blend,
                UnderSoftMask = _clips.Count > 0 && _clips[^1].SoftMask,
                InPattern = _tiles.Count > 0,
                Layer = _layers.Count > 0 ? _layers[^1] : null,
                DefaultSubstitute = Substitute(box),
                ImageWidth = (int)Num(a.GetValueOrDefault("width"), 0),
                ImageHeight = (int)Num(a.GetValueOrDefault("height"), 0),
                ImageTransform = kind is PaintKind.Image or PaintKind.ImageMask ? MatrixAttr(a, "transform") : default(Matrix2D?),
                Text = text,
            });
        }

        /// <summary>기본 색공간 치환 후보 — Device 계열 색공간에 페이지 기본값이 있고, 그것이 같은 값이나 Device 계열이 아닐 때만</summary>
        private string? Substitute(ColorSpaceDescriptor cs)
        {
            // Example: a DeviceRGB object on a page whose rgb default is set, differs from the
            // object's raw colorspace and does not start with "Device" returns that default.
            if (_page == null) return null;
            var p = cs.Kind switch
            {
                ColorSpaceKind.DeviceGray => _page.DefaultGray,
                ColorSpaceKind.DeviceRGB => _page.DefaultRgb,
                ColorSpaceKind.DeviceCMYK => _page.DefaultCmyk,
                _ => null,
            };
            return p != null && p != cs.Raw && !p.StartsWith("Device", StringComparison.Ordinal) ? p : null;
        }

        /// <summary>
        /// An element still pending here is discarded without being emitted; the index and group
        /// counters are reset by the next page tag instead.
        /// </summary>
        public void FinishPage()
        {
            if (_pending != null)
            {
                _pending = null;
            }

            if (_page != null) Pages.Add(_page);
            _page = null;
            _clips.Clear();
            _groups.Clear();
            _tiles.Clear();
            _layers.Clear();
            _maskBoxes.Clear();
            _maskDefDepth = 0;
        }

        // ── extent 재구성 ──────────────

        private static void AddPathPoints(Pending p, string line)
        {
            // A point missing either coordinate is skipped; an unparseable coordinate becomes 0.
            var a = Attrs(line);
            // 포인트 속성은 명령마다 다르다(lineto x/y, curveto x1..x3/y1..y3, quadto x1/y1/x2/y2(제어점+끝점), moveto x/y)
            foreach (var (kx, ky) in s_pointKeys)
                if (a.TryGetValue(kx, out var sx) && a.TryGetValue(ky, out var sy))
                    p.AddUser(Num(sx, 0), Num(sy, 0));
        }

        private static void AddGlyph(Pending p, string line)
        {
            var m = GlyphRegex().Match(line);
            if (!m.Success) return;
            var gx = Num(m.Groups[1].Value, 0);
            var gy = Num(m.Groups[2].Value, 0);
            var adv = Num(m.Groups[3].Value, 0);
            // A non-positive advance becomes 0.5 em so the glyph still has width.
            if (adv <= 0) adv = 0.5;
            // 글리프 상자의 x(0→advance)·y(하강→상승) 모서리 4조합
            InlineArray2<double> advs = default;
            advs[0] = 0;
            advs[1] = adv;
            // Example: glyph at x 10, y 0 with adv 0.6 and trm 12 0 0 12 spans user x 10..17.2 and
            // y -3..10.8 before the transform.
            ReadOnlySpan<double> heights = [-0.25, 0.9];
            foreach (var advance in advs)
                foreach (var d in heights)
                {
                    // 글자 채우기 사각형은 문자(em) 공간 — span 의 trm 선형사상으로 사용자 공간에 놓는다
                    p.AddUser(gx + p.TrmA * advance + p.TrmC * d, gy + p.TrmB * advance + p.TrmD * d);
                }

            // Each glyph closes its own part, which then merges into a touching part on the same
            // line.
            p.ClosePart(mergeRuns: true); // 같은 줄에서 맞닿은 글리프는 한 part 로 합친다
            p.Text ??= new StringBuilder();
            // The length is checked before appending, so the text may run slightly past 60
            // characters.
            if (p.Text.Length < 60)
            {
                var u = UnicodeRegex().Match(line);
                // Entities in the unicode attribute are decoded before appending.
                if (u.Success) p.Text.Append(WebUtility.HtmlDecode(u.Groups[1].Value));
            }
        }
    }
}
