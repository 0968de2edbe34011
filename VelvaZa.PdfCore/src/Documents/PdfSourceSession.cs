/*
 * Captures a PDF source file into a session that pins one exact revision, and can later confirm
 * that a file still matches that revision. CaptureAsync streams the file once, hashing it with
 * SHA-256. On Windows in Automatic mode it keeps the opened read stream as a lease. Otherwise it
 * writes a private copy into a fresh temporary directory. The session owns that stream and any
 * directory until Dispose. OpenVerifiedRead checks a path against the recorded length and hash and
 * hands the rewound stream to the caller.
 */
using System.Buffers;
using System.Security.Cryptography;

namespace VelvaZa.PdfCore.Documents;

public sealed class PdfSourceSession : IDisposable
{
    /// <summary>
    /// Stored as the revision's CaptureMethod; OpenVerifiedRead accepts only these two values.
    /// </summary>
    public const string WindowsLeaseMethod = "windows-read-lease-sha256-v1";
    public const string PrivateCopyMethod = "private-copy-sha256-v1";

    private FileStream? lease;
    private readonly string? ownedDirectory;
    private readonly string inputPath;

    public PdfSourceRevision Revision { get; }
    public string OriginalPath { get; }
    public string SessionId { get; } = Guid.NewGuid().ToString("N");
    public bool CopiesInput => ownedDirectory is not null;
    /// <summary>
    /// Dispose nulls the lease, so reading the path afterwards throws ObjectDisposedException.
    /// </summary>
    public string InputPath { get { ObjectDisposedException.ThrowIf(lease is null, this); return inputPath; } }

    private PdfSourceSession(string path, FileStream retained, string? directory, PdfSourceRevision revision, string originalPath)
    {
        inputPath = path;
        lease = retained;
        ownedDirectory = directory;
        Revision = revision;
        OriginalPath = originalPath;
    }

    public static async Task<PdfSourceSession> CaptureAsync(
        string path,
        CancellationToken ct = default,
        IProgress<PdfSourceCaptureProgress>? progress = null,
        string? temporaryRoot = null,
        long maximumBytes = long.MaxValue,
        PdfSourceCaptureMode mode = PdfSourceCaptureMode.Automatic)
    {
        if (maximumBytes < 0) throw new ArgumentOutOfRangeException(nameof(maximumBytes));
        if (!Enum.IsDefined(mode)) throw new ArgumentOutOfRangeException(nameof(mode));
        // Normalised first so OriginalPath and the copy logic use an absolute path.
        path = Path.GetFullPath(path);
        ct.ThrowIfCancellationRequested();
        FileStream? input = null, retained = null;
        string? directory = null;
        byte[]? buffer = null;
        try
        {
            // FileShare.Read lets others read but not open for writing while this handle stays
            // open; in lease mode this handle is kept for the whole session.
            input = new(path, FileMode.Open, FileAccess.Read, FileShare.Read, 1, FileOptions.Asynchronous | FileOptions.SequentialScan);
            long total = input.Length;
            if (total > maximumBytes) throw new InvalidDataException("PDF source exceeds the capture byte budget");
            // Only Windows in Automatic mode keeps a lease; every other platform or mode writes a
            // private copy.
            bool copy = !OperatingSystem.IsWindows() || mode == PdfSourceCaptureMode.PrivateCopy;
            string capturedPath = path;
            if (copy)
            {
                directory = Path.Combine(temporaryRoot ?? Path.GetTempPath(), "velvaza-source-" + Guid.NewGuid().ToString("N"));
                if (OperatingSystem.IsWindows()) Directory.CreateDirectory(directory);
                else Directory.CreateDirectory(directory, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
                capturedPath = Path.Combine(directory, "input.pdf");
            }
            using var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
            var createOptions = new FileStreamOptions
            {
                Mode = FileMode.CreateNew,
                Access = FileAccess.Write,
                Share = FileShare.None,
                BufferSize = 1,
                Options = FileOptions.Asynchronous | FileOptions.SequentialScan,
            };
            if (!OperatingSystem.IsWindows())
                createOptions.UnixCreateMode = UnixFileMode.UserRead | UnixFileMode.UserWrite;
            // In lease mode output is null, so the loop below only hashes.
            await using (FileStream? output = copy
                ? new(capturedPath, createOptions)
                : null)
            {
                buffer = ArrayPool<byte>.Shared.Rent(1 << 20);
                var clock = System.Diagnostics.Stopwatch.StartNew();
                long done = 0;
                progress?.Report(new(0, total, copy));
                ct.ThrowIfCancellationRequested();
                for (;;)
                {
                    int read = await input.ReadAsync(buffer.AsMemory(0, 1 << 20), ct).ConfigureAwait(false);
                    if (read == 0) break;
                    // Compared against the remaining budget rather than done + read, so the sum
                    // cannot overflow; this catches a file that grew past maximumBytes after
                    // Length was read.
                    if (read > maximumBytes - done) throw new InvalidDataException("PDF source exceeds the capture byte budget");
                    if (output is not null) await output.WriteAsync(buffer.AsMemory(0, read), ct).ConfigureAwait(false);
                    hash.AppendData(buffer, 0, read);
                    done += read;
                    // Progress is throttled to about every 100 ms, and the total is raised to done
                    // if the file outgrew its initial length.
                    if (clock.ElapsedMilliseconds >= 100) { progress?.Report(new(done, Math.Max(total, done), copy)); clock.Restart(); }
                }
                if (output is not null) await output.FlushAsync(ct).ConfigureAwait(false);
                progress?.Report(new(done, done, copy));
                ct.ThrowIfCancellationRequested();
                // The revision records the bytes actually hashed, not the earlier Length.
                total = done;
            }
            if (copy)
            {
                // The finished copy becomes owner read-only before it is reopened for reading.
                if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(capturedPath, UnixFileMode.UserRead);
                retained = new(capturedPath, FileMode.Open, FileAccess.Read, FileShare.Read, 1);
            }
            else { retained = input; input = null; }
            var session = new PdfSourceSession(capturedPath, retained, directory,
                new(Convert.ToHexString(hash.GetHashAndReset()).ToLowerInvariant(), total, copy ? PrivateCopyMethod : WindowsLeaseMethod), path);
            // Nulling these hands the stream and directory to the session, so the finally block
            // neither closes nor deletes them.
            retained = null;
            directory = null;
            return session;
        }
        finally
        {
            if (buffer is not null) ArrayPool<byte>.Shared.Return(buffer);
            input?.Dispose();
            retained?.Dispose();
            // On any failure, including cancellation, a partly written copy is removed with its
            // directory.
            if (directory is not null) Directory.Delete(directory, true);
        }
    }

    public static FileStream OpenVerifiedRead(string path, PdfSourceRevision expected, CancellationToken ct = default)
    {
        // Requires a non-negative length, exactly 64 hex characters and a known method; a lease
        // revision is rejected off Windows.
        if (expected.Bytes < 0 || expected.Sha256?.Length != 64 || !expected.Sha256.All(char.IsAsciiHexDigit)
            || expected.CaptureMethod is not (PrivateCopyMethod or WindowsLeaseMethod)
            || (expected.CaptureMethod == WindowsLeaseMethod && !OperatingSystem.IsWindows()))
            throw new ArgumentException("Invalid PDF source revision");
        var stream = new FileStream(path, FileMode.Open, FileAccess.Read,
            FileShare.Read, 1, FileOptions.SequentialScan);
        byte[]? buffer = null;
        try
        {
            // A length mismatch fails fast before any hashing.
            if (stream.Length != expected.Bytes) throw new InvalidDataException("PDF source revision mismatch (length)");
            buffer = ArrayPool<byte>.Shared.Rent(1 << 20);
            long done = 0;
            using var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
            for (;;)
            {
                ct.ThrowIfCancellationRequested();
                int read = stream.Read(buffer, 0, 1 << 20);
                if (read == 0) break;
                // Catches a file that grew after Length was checked.
                if (read > expected.Bytes - done) throw new InvalidDataException("PDF source revision mismatch (length)");
                hash.AppendData(buffer, 0, read);
                done += read;
            }
            ct.ThrowIfCancellationRequested();
            // Compared case-insensitively because capture stores lowercase hex while ToHexString
            // returns uppercase.
            if (done != expected.Bytes || !string.Equals(expected.Sha256,
                Convert.ToHexString(hash.GetHashAndReset()), StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("PDF source revision mismatch (SHA-256)");
            // Rewound so the caller, who now owns the stream, reads from the start.
            stream.Position = 0;
            return stream;
        }
        catch { stream.Dispose(); throw; }
        finally { if (buffer is not null) ArrayPool<byte>.Shared.Return(buffer); }
    }

    public void Dispose()
    {
        // Exchange makes repeated Dispose calls close the lease only once.
        Interlocked.Exchange(ref lease, null)?.Dispose();
        // Deletes the private copy only; lease sessions own no directory.
        if (ownedDirectory is not null && Directory.Exists(ownedDirectory))
            Directory.Delete(ownedDirectory, true);
    }
}
