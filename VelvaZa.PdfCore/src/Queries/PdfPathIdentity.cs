/*
 * Builds two SHA-256 identifiers for a path from its source binding by writing the binding's
 * fields into one binary buffer. The definition hash is taken partway through. Placement fields
 * are then appended to the same buffer and hashed again, so the instance hash covers every
 * definition byte.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace VelvaZa.PdfCore.Queries;

public sealed record PdfPathIdentity(string DefinitionId, string InstanceId)
{
    /// <summary>
    /// Hashes only the written bytes, because GetBuffer can return a larger backing array.
    /// </summary>
    private static string Hash(MemoryStream stream) =>
        Convert.ToHexString(SHA256.HashData(stream.GetBuffer().AsSpan(0, checked((int)stream.Length))));

    public static PdfPathIdentity FromSource(SourceBinding source)
    {
        // Blank hashes, a null or over-32 invocation list, and null entries or resource names are
        // rejected before anything is written.
        if (source is null || string.IsNullOrWhiteSpace(source.DocumentSha256) ||
            string.IsNullOrWhiteSpace(source.StreamSha256) || source.Invocations is null ||
            source.Invocations.Count > 32 || source.Invocations.Any(invocation => invocation is null ||
                invocation.ResourceName is null))
        {
            throw new ArgumentException("A complete bounded source binding is required");
        }

        // A presence flag comes before the number and generation, so a null id never serializes
        // like a real one.
        static void WriteId(BinaryWriter w, PdfObjectId? id)
        {
            w.Write(id is not null);
            if (id is not null)
            {
                w.Write(id.Number);
                w.Write(id.Generation);
            }
        }

        void WriteInvocations(BinaryWriter w)
        {
            w.Write(source.Invocations.Count);
            foreach (var invocation in source.Invocations)
            {
                WriteId(w, invocation.Form);
                w.Write(invocation.ResourceName);
                WriteId(w, invocation.CallerStream);
                w.Write(invocation.CallerContentIndex);
                w.Write(invocation.DoOffset);
            }
        }

        using var stream = new MemoryStream();
        using var w = new BinaryWriter(stream, Encoding.UTF8, leaveOpen: true);
        w.Write("velvaza.path-id.v1");
        // Upper-casing makes hex hashes that differ only in letter case give the same identity.
        w.Write(source.DocumentSha256.ToUpperInvariant());
        WriteId(w, source.Stream);
        w.Write(source.StreamSha256.ToUpperInvariant());
        w.Write(source.OperatorOffset);
        if (source.Stream is null)
        {
            w.Write(source.PageIndex);
            w.Write(source.ContentIndex);
            WriteInvocations(w);
        }
        w.Flush();
        var definition = Hash(stream);

        // These bytes follow the definition bytes already in the buffer.
        w.Write(source.PageIndex);
        w.Write(source.ContentIndex);
        WriteInvocations(w);
        w.Flush();
        var instance = Hash(stream);
        return new PdfPathIdentity("pd1:" + definition, "pi1:" + instance);
    }
}
