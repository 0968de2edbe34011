/*
 * Reduces one page's vector analysis to a SHA-256 hex proof by writing every field through a
 * BinaryWriter into a stream that hashes bytes instead of storing them. Paths, segments, clips,
 * spot names and issues are written in their given order, so reordering any of them changes the
 * proof. Each list is preceded by its count so adjacent lists cannot run into each other. Clip
 * geometry is hashed separately and only its digest enters the page stream.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace VelvaZa.PdfCore.Editing;

/// <summary>Canonical order-sensitive vector graph proof. Does not sort paths, matrices,
/// clips, segments, or chromatic spot names into equality form.</summary>
internal static class VectorProof
{
    /// <summary>
    /// Passing changedPath and newWidth yields the proof the page would have after that path's
    /// stroke width changed, without rewriting anything; the default of -1 matches no index, so the
    /// page is proved as it stands.
    /// </summary>
    public static string Compute(VectorAnalysis page, int changedPath = -1, double newWidth = 0)
    {
        using HashStream stream = new();
        using BinaryWriter w = new(stream, Encoding.UTF8, leaveOpen: true);
        void Matrix(PdfMatrix matrix)
        {
            WriteMatrix(w, matrix);
        }
        void Numbers(IReadOnlyList<double> values)
        {
            w.Write(values.Count);
            foreach (double value in values)
                w.Write(value);
        }
        // Spot names go out as length-prefixed UTF-8 strings after their count, so the names "AB"
        // and "A","B" produce different bytes.
        void Paint(PdfPaint paint)
        {
            w.Write(paint.Space);
            Numbers(paint.Components);
            w.Write(paint.SpotNames.Count);
            foreach (string spot in paint.SpotNames)
                w.Write(spot);
            w.Write(paint.IsKnown);
            // Only the presence of a paint resource is recorded, not its contents.
            w.Write(paint.Resource is not null);
        }
        void Segments(IReadOnlyList<VectorSegment> values)
        {
            w.Write(values.Count);
            foreach (VectorSegment segment in values)
            {
                w.Write((int)segment.Verb);
                Matrix(segment.Matrix);
                w.Write(segment.LocalPoints.Count);
                foreach (PdfPoint point in segment.LocalPoints)
                {
                    w.Write(point.X);
                    w.Write(point.Y);
                }
            }
        }

        w.Write(page.PageIndex);
        w.Write(page.UserUnit);
        w.Write(page.Rotation);
        w.Write(page.Paths.Count);
        // Keyed by object identity, so a clip object shared by many paths is hashed once; a
        // separate but identical clip object is hashed again and yields the same digest.
        Dictionary<ClipConstraint, string> clipDigests = new(ReferenceEqualityComparer.Instance);
        for (int i = 0; i < page.Paths.Count; i++)
        {
            PaintedPath path = page.Paths[i];
            Segments(path.Segments);
            Matrix(path.PaintMatrix);
            w.Write((int)path.FillRule);
            w.Write(path.Stroke);
            Paint(path.FillPaint);
            Paint(path.StrokePaint);
            // Example: with changedPath 3 and newWidth 0.5, path 3 contributes 0.5 while every
            // other path contributes its own width.
            w.Write(i == changedPath ? newWidth : path.StrokeStyle.Width);
            w.Write(path.StrokeStyle.Cap);
            w.Write(path.StrokeStyle.Join);
            w.Write(path.StrokeStyle.MiterLimit);
            Numbers(path.StrokeStyle.Dash);
            w.Write(path.StrokeStyle.DashPhase);
            w.Write(path.FillAlpha);
            w.Write(path.StrokeAlpha);
            w.Write(path.FillOverprint);
            w.Write(path.StrokeOverprint);
            w.Write(path.OverprintMode);
            w.Write(path.BlendMode);
            w.Write(path.HasSoftMask);
            w.Write(path.ClipComplete);
            w.Write(path.AppearanceComplete);
            w.Write(path.Clips.Count);
            foreach (ClipConstraint clip in path.Clips)
            {
                // The digest string is written in place of the clip's fields, keeping the page
                // stream the same whether or not the digest came from the cache.
                if (!clipDigests.TryGetValue(clip, out string digest))
                {
                    using HashStream buffered = new();
                    using BinaryWriter bw = new(buffered);
                    bw.Write(clip.Kind);
                    bw.Write((int)clip.Rule);
                    bw.Write(clip.Segments.Count);
                    foreach (VectorSegment segment in clip.Segments)
                    {
                        bw.Write((int)segment.Verb);
                        WriteMatrix(bw, segment.Matrix);
                        bw.Write(segment.LocalPoints.Count);
                        foreach (PdfPoint point in segment.LocalPoints)
                        {
                            bw.Write(point.X);
                            bw.Write(point.Y);
                        }
                    }
                    // BinaryWriter may hold bytes back, so it must flush before the digest is
                    // taken or they would be missing from the hash.
                    bw.Flush();
                    clipDigests.Add(clip, digest = buffered.Digest());
                }
                w.Write(digest);
            }
        }
        // Issues are part of the proof, so the same geometry with a different issue list gives a
        // different result.
        w.Write(page.Issues.Count);
        foreach (AnalysisIssue issue in page.Issues)
        {
            w.Write(issue.Code);
            w.Write(issue.Detail);
        }
        // Same flush requirement as for clips, here for the page stream before its digest is read.
        w.Flush();
        return stream.Digest();
    }

    static void WriteMatrix(BinaryWriter w, PdfMatrix m)
    {
        w.Write(m.A);
        w.Write(m.B);
        w.Write(m.C);
        w.Write(m.D);
        w.Write(m.E);
        w.Write(m.F);
    }

    /// <summary>
    /// Write-only sink that feeds each written byte range to an incremental SHA-256; every read,
    /// seek, length or position access throws.
    /// </summary>
    private sealed class HashStream : Stream
    {
        readonly IncrementalHash _hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
        /// <summary>
        /// Returns uppercase hex of 64 characters and resets the hash, so a second call describes
        /// only bytes written afterwards.
        /// </summary>
        public string Digest() => Convert.ToHexString(_hash.GetHashAndReset());
        public override void Write(byte[] b, int offset, int count) => _hash.AppendData(b, offset, count);
        public override void Write(ReadOnlySpan<byte> bytes) => _hash.AppendData(bytes);
        protected override void Dispose(bool disposing)
        {
            if (disposing) _hash.Dispose();
            base.Dispose(disposing);
        }
        public override bool CanWrite => true;
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override int Read(byte[] b, int o, int n) => throw new NotSupportedException();
        public override long Seek(long o, SeekOrigin s) => throw new NotSupportedException();
        public override void SetLength(long n) => throw new NotSupportedException();
    }
}

/// <summary>A typed edit failure. <see cref="Code"/> is stable and separate from the message.</summary>
public sealed class PdfEditRejectedException(string code, string message) : InvalidOperationException(message)
{
    /// <summary>
    /// Lets callers branch on the failure kind without parsing the message text.
    /// </summary>
    public string Code { get; } = code;
}
