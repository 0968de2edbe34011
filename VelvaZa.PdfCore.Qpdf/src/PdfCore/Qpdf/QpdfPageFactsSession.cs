/*
 * Opens a PDF once and answers per-page fact queries while guarding against the file changing
 * underneath. Open keeps a read-sharing handle, records the file's length and UTC write time,
 * loads the document and checks that metadata at once; each query checks it again before and after
 * reading. Backend warnings gather into a bounded, de-duplicated set attached to every result.
 */
using VelvaZa.PdfCore.Pages;
using VelvaZa.PdfCore.Queries;
using VelvaZa.DieCut.Pdf;

namespace VelvaZa.PdfCore.Qpdf;

public sealed class QpdfPageFactsSession : IDisposable
{
    private readonly QpdfDoc document;
    /// <summary>
    /// Held for the session's lifetime with FileShare.Read, so others may read the file but cannot
    /// open it for writing.
    /// </summary>
    private readonly FileStream lease;
    private readonly HashSet<string> backendWarnings =
       new(StringComparer.Ordinal);
    private readonly long length;
    private readonly DateTime writeTime;
    /// <summary>
    /// invalidated only goes from false to true, so a session stays unusable after a change was
    /// seen, even if the file is restored.
    /// </summary>
    private bool disposed, invalidated;
    public string Path { get; }
    public int PageCount { get; }
    private QpdfPageFactsSession(string path, FileStream lease,
        QpdfDoc document, long length, DateTime writeTime)
    {
        Path = path; this.lease = lease; this.document = document;
        this.length = length; this.writeTime = writeTime;
        PageCount = document.PageCount;
        // Collects warnings raised while the document was opened.
        CaptureBackendWarnings();
    }
    public static QpdfPageFactsSession Open(string path,
        CancellationToken ct = default, bool strict = false)
    {
        ct.ThrowIfCancellationRequested();
        path = System.IO.Path.GetFullPath(path);
        var lease = new FileStream(path, FileMode.Open,
            FileAccess.Read, FileShare.Read, 1);
        QpdfDoc? document = null;
        try
        {
            long length = lease.Length;
            DateTime writeTime = File.GetLastWriteTimeUtc(path);
            ct.ThrowIfCancellationRequested();
            document = QpdfDoc.Open(path, !strict);
            ct.ThrowIfCancellationRequested();
            var session = new QpdfPageFactsSession(
                path, lease, document, length, writeTime);
            session.EnsureSourceMetadata();
            ct.ThrowIfCancellationRequested();
            return session;
        }
        catch { document?.Dispose(); lease.Dispose(); throw; }
    }
    public PdfPageFacts QueryPageFacts(int pageIndex,
        PdfPageFactsQuery? query = null, CancellationToken ct = default)
    {
        ct.ThrowIfCancellationRequested();
        (query ?? new PdfPageFactsQuery(1)).Validate();
        EnsureSourceMetadata();
        if (pageIndex < 0 || pageIndex >= PageCount)
            throw new ArgumentOutOfRangeException(nameof(pageIndex));
        try
        {
            var facts = QpdfVectorDocument.ReadPageFacts(
                document, document.Page(pageIndex), pageIndex, ct);
            CaptureBackendWarnings();
            // Backend-warning issues from the reader are replaced by the whole accumulated set, so
            // each result carries every distinct warning seen so far in the session.
            if (backendWarnings.Count > 0)
                facts = facts with
                {
                    Issues = Array.AsReadOnly(facts.Issues
                        .Where(i => i.Code != "backend-warning")
                        .Concat(backendWarnings.Select(detail =>
                           new PdfPageFactIssue("backend-warning", detail, null, null)))
                        .ToArray())
                };
            EnsureSourceMetadata();
            ct.ThrowIfCancellationRequested();
            return facts;
        }
        finally { document.ReleaseObjectHandles(); }
    }

    private void CaptureBackendWarnings()
    {
        foreach (string warning in document.TakeWarnings())
        {
            // Warnings are cut to 2048 characters; once 64 distinct entries exist, further new
            // ones collapse into one notice, so the set holds at most 65.
            string detail = warning.Length <= 2048 ? warning
                : warning[..2048] + " (detail truncated)";
            if (backendWarnings.Contains(detail)) continue;
            if (backendWarnings.Count < 64) backendWarnings.Add(detail);
            else backendWarnings.Add(
                "Additional backend warning details truncated");
        }
    }

    public bool CheckSourceMetadata()
    {
        ObjectDisposedException.ThrowIf(disposed, this);
        var current = new FileInfo(Path);
        invalidated |= !current.Exists || current.Length != length ||
            current.LastWriteTimeUtc != writeTime;
        return !invalidated;
    }

    private void EnsureSourceMetadata()
    {
        if (!CheckSourceMetadata())
            throw new PdfRevisionChangedException();
    }
    public void Dispose()
    {
        if (disposed) return;
        disposed = true;
        // Repeated calls do nothing, and the file handle is released even if disposing the
        // document throws.
        try { document.Dispose(); }
        finally { lease.Dispose(); }
    }
}
