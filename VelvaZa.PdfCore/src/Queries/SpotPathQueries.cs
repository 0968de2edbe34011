/*
 * Scans an analysis for paths painted with named Separation/DeviceN colorants and builds a
 * paginated, read-only result with coverage verdicts. FromAnalysis feeds each path into one
 * Collector. Accept filters and counts the paths, and Finish runs after the last path. Finish
 * turns the counters, the name set, the flags and the analysis issues into the result. Lists
 * placed in the result are copied into read-only arrays, so it shares no collections with the
 * analysis.
 */
using System.Text.Json;
using VelvaZa.PdfCore.Pages;

namespace VelvaZa.PdfCore.Queries;

/// <summary>Finds observed original spot paint references per path. No render, inference or separation-completeness judgement.</summary>
public static class SpotPathQueries
{
    public static SpotPathQueryResult FromAnalysis(VectorAnalysis analysis, SpotPathQuery? query = null)
    {
        // A null query falls back to a default; the Collector constructor validates whichever
        // query it receives.
        var collector = new Collector(query ?? new(null, false, false, 0, 1000, 1));
        foreach (var path in analysis.Paths)
            collector.Accept(path);
        return collector.Finish(analysis);
    }

    /// <summary>
    /// Verified carries no reasons; only Partial lists the single reason.
    /// </summary>
    private static PdfCoverage Fact(bool partial, string scope, string reason) =>
        new(partial ? PdfCoverageState.Partial : PdfCoverageState.Verified, scope, partial ? ReadOnly(new[] { reason }) : Array.Empty<string>());
    private static PdfCoverage Unchecked(string scope, string reason) => new(PdfCoverageState.NotChecked, scope, ReadOnly(new[] { reason }));
    private static PdfPaint? Copy(PdfPaint? paint) => paint is null ? null : paint with { Components = ReadOnly(paint.Components), SpotNames = ReadOnly(paint.SpotNames) };
    internal static SourceBinding Freeze(SourceBinding source) => source with { Invocations = ReadOnly(source.Invocations) };
    private static IReadOnlyList<T> ReadOnly<T>(IEnumerable<T> values) => Array.AsReadOnly(values.ToArray());

    public sealed class Collector
    {
        private readonly SpotPathQuery _query;
        private readonly List<SpotPathInstance> _instances = [];
        private readonly HashSet<string> _names = new(StringComparer.Ordinal);
        /// <summary>
        /// _paths counts every path given to Accept, _matches only those passing the spot filters,
        /// including matches skipped by pagination.
        /// </summary>
        private long _paths, _matches;
        private bool _unknown, _clipUnknown, _nameLimit;
        public Collector(SpotPathQuery query) { query.Validate(); _query = query; }

        public void Accept(PaintedPath path)
        {
            // Drops the reserved colorant names All and None unless the query asks to include
            // them.
            bool Keep(string? n) => _query.IncludeReservedColorants || n is not ("All" or "None");
            // The ordinal is taken before any filtering, so an instance's index is its position
            // among all paths; the checked cast throws past int.MaxValue paths.
            var ordinal = checked(_paths++);
            var index = checked((int)ordinal);
            var fill = path.FillRule == FillRule.None ? null : path.FillPaint;
            var stroke = path.Stroke ? path.StrokePaint : null;
            // Returns early when neither painted side carries a spot name, ignoring the fill in
            // stroke-only mode.
            if (stroke?.SpotNames.Count is not > 0 && (_query.StrokeOnly || fill?.SpotNames.Count is not > 0)) return;
            var candidate = (stroke?.SpotNames ?? [])
                .Concat(_query.StrokeOnly ? [] : fill?.SpotNames ?? [])
                .Where(Keep).Distinct(StringComparer.Ordinal).ToArray();
            // A path naming only All or None, or lacking the requested spot name, is no match and
            // leaves _matches unchanged.
            if (candidate.Length == 0 || _query.SpotName is not null && !candidate.Contains(_query.SpotName, StringComparer.Ordinal)) return;
            // Paint and clip doubts are recorded for every match, even outside the requested page
            // of results, so the summary covers the whole query.
            _unknown |= stroke?.SpotNames.Count > 0 && !stroke.IsKnown || !_query.StrokeOnly && fill?.SpotNames.Count > 0 && !fill.IsKnown;
            _clipUnknown |= !path.ClipComplete;
            foreach (var name in candidate)
            {
                // Caps the inventory at 1024 distinct names; names already held are still
                // accepted, and only a new name past the cap sets _nameLimit.
                if (_names.Count < 1024 || _names.Contains(name)) _names.Add(name);
                else _nameLimit = true;
            }
            var match = _matches++;
            // With Offset 2 and Limit 1, matches 0 and 1 are skipped, match 2 is stored and later
            // ones are only counted.
            if (match < _query.Offset || _instances.Count >= _query.Limit) return;
            var source = Freeze(path.Source);
            var paintUnknown = stroke?.SpotNames.Count > 0 && !stroke.IsKnown || !_query.StrokeOnly && fill?.SpotNames.Count > 0 && !fill.IsKnown;
            var paintCoverage = Fact(paintUnknown, "Raw Separation/DeviceN names and operand components; no tint/ICC evaluation", "native-paint-unresolved");
            var clipCoverage = Fact(!path.ClipComplete, "Original intersection constraints only; no boolean clipping", "clip-unresolved");
            _instances.Add(new(index, PdfPathIdentity.FromSource(source), source, ReadOnly(candidate), path.FillRule, path.Stroke, Copy(fill), Copy(stroke),
                path.Stroke ? path.StrokeStyle with { Dash = ReadOnly(path.StrokeStyle.Dash) } : null, path.PaintMatrix, path.FillAlpha, path.StrokeAlpha,
                path.FillOverprint, path.StrokeOverprint, path.OverprintMode, path.BlendMode, path.HasSoftMask, path.Segments.Count, path.Clips.Count,
                paintCoverage, clipCoverage, stroke is not null && stroke.IsKnown && stroke.SpotNames.Any(Keep)));
        }

        public SpotPathQueryResult Finish(VectorAnalysis analysis)
        {
            var issues = analysis.Issues.Select(i => i with { Source = i.Source is null ? null : Freeze(i.Source) }).ToList();
            if (_nameLimit) issues.Add(new("colorant-name-limit", "Observed name inventory exceeded 1024 names; instances/pagination remain available", null));
            var coordinates = new PdfQueryCoordinates(analysis.UserUnit, analysis.Rotation);
            // Adds the coordinate issue only if the analysis has not reported it already, so the
            // code appears once.
            if ((!coordinates.IsUnitScaleKnown || !coordinates.IsRotationKnown) && !issues.Any(issue => issue.Code == "page-coordinate-metadata"))
                issues.Add(new("page-coordinate-metadata", "Invalid UserUnit or non-quarter-turn Rotate; physical interpretation is unavailable", null));
            var active = issues.Select(i => i.Code).Distinct(StringComparer.Ordinal).ToArray();
            // Codes listed here are reported but do not mark path discovery incomplete; any other
            // active code does.
            var inheritance = new[] { "text", "shading", "non-path-xobject", "annotations", "marked-content", "optional-content", "form-group", "extgstate-partial", "rendering-state", "text-clip", "form-bbox", "page-box", "color-space", "color-operands", "default-color-space", "colorant-name-limit", "page-coordinate-metadata", "compatibility-operator" };
            var incomplete = active.Except(inheritance, StringComparer.Ordinal).ToArray();
            // backend-read or source-changed fails path coverage; other unlisted codes make it
            // Partial, and none leaves it Verified.
            var path = new PdfCoverage(incomplete.Any(c => c is "backend-read" or "source-changed") ? PdfCoverageState.Failed
                    : incomplete.Length == 0 ? PdfCoverageState.Verified : PdfCoverageState.Partial,
                "Painting operations in page content and invoked Forms only; excludes text, images, shadings and annotations", ReadOnly(incomplete));
            // Paint coverage also drops on colour-space issues and on incomplete path discovery,
            // since unseen paths could carry other spot names.
            var paint = Fact(_unknown || _nameLimit || active.Any(c => c is "color-space" or "color-operands" or "default-color-space") || incomplete.Length > 0, "Raw Separation/DeviceN names and operand components, in this query scope", "native-or-path-discovery-incomplete");
            var clip = Fact(_clipUnknown || active.Any(c => c is "text-clip" or "form-bbox" or "page-box") || incomplete.Length > 0, "Original intersection constraints; only for matching observed paths", "clip-or-path-discovery-incomplete");
            var coverage = new PdfQueryCoverage(
                Fact(!coordinates.IsUnitScaleKnown || !coordinates.IsRotationKnown, "Declared page scale and rotation; physical stroke geometry remains outside this scope", "invalid-page-coordinate-metadata"),
                path, paint, clip, Unchecked("Boolean-clipped fill and stroked outlines", "separate-effective-geometry-query"), Unchecked("Final visible/printed coverage, occlusion, optional content and transparency", "no-render-or-separation-proof"), Unchecked("Text, glyphs, images and annotation appearance analysis", "outside-path-query"), Unchecked("ICC, tint functions and physical colour evaluation", "raw-native-operands-only"));
            // The sum is taken in long so Offset plus count cannot overflow. With Offset 0, Limit
            // 1000 and 1500 matches, next is 1000, more results remain and 1000 becomes the next
            // offset.
            var next = (long)_query.Offset + _instances.Count;
            // Completeness needs a complete analysis and no issues at all, including the
            // name-limit and coordinate issues added above.
            return new("velvaza.spot-paths", 1, analysis.DocumentSha256, analysis.PageIndex, _query, coordinates, ReadOnly(_instances),
                _paths, _matches, ReadOnly(_names.Order(StringComparer.Ordinal)), next < _matches, next < _matches ? checked((int)next) : null,
                analysis.IsComplete && issues.Count == 0, coverage, ReadOnly(issues));
        }
    }
}
