/*
 * Publishes an output file atomically: content goes to a uniquely named temporary file beside the
 * target and is moved into place only by Publish. The constructor resolves the full path, rejects
 * an output that matches any source, refuses an existing file unless overwriting, and creates the
 * parent directory. Callers write TemporaryPath, may hash it with Fingerprint, then Publish;
 * Dispose deletes any unpublished temporary file.
 */
using System.Buffers;
using System.Diagnostics;
using System.Security.Cryptography;

namespace VelvaZa.PdfCore.Qpdf;

internal sealed class QpdfOutputFile : IDisposable
{
    private readonly bool _overwrite;

    internal string Path { get; }
    internal string TemporaryPath { get; }

    internal QpdfOutputFile(string outputPath,
        IEnumerable<string> sourcePaths,
        bool overwrite)
    {
        Path = System.IO.Path.GetFullPath(outputPath);
        _overwrite = overwrite;

        if (sourcePaths.Any(p => PdfOutputSafety.SamePath(p, Path)))
            throw new ArgumentException("Output must differ from every source");
        if (!overwrite && File.Exists(Path))
            throw new IOException("Output already exists");

        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path)!);
        // The suffix is a dot, 32 hex digits and ".tmp", so the temporary file sits in the
        // target's own directory.
        TemporaryPath = Path + "." + Guid.NewGuid().ToString("N") + ".tmp";
    }

    internal string Fingerprint(CancellationToken ct, Action<long, long>? progress = null)
    {
        using var stream = File.OpenRead(TemporaryPath);
        using var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
        var buffer = ArrayPool<byte>.Shared.Rent(1 << 20);
        long read = 0;
        var clock = Stopwatch.StartNew();
        try
        {
            progress?.Invoke(0, stream.Length);
            while (true)
            {
                ct.ThrowIfCancellationRequested();
                int count = stream.Read(buffer, 0, buffer.Length);
                if (count == 0) break;
                hash.AppendData(buffer, 0, count);
                read += count;
                // Progress fires with zero before reading, roughly every 100 ms while reading, and
                // once more with the final count.
                if (clock.ElapsedMilliseconds >= 100)
                {
                    progress?.Invoke(read, stream.Length);
                    clock.Restart();
                }
            }
            progress?.Invoke(read, stream.Length);
            return Convert.ToHexString(hash.GetHashAndReset());
        }
        finally { ArrayPool<byte>.Shared.Return(buffer); }
    }

    internal void Publish(CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        // With overwrite false the move throws if a file has appeared at Path since construction.
        File.Move(TemporaryPath, Path, _overwrite);
    }

    public void Dispose()
    {
        if (File.Exists(TemporaryPath))
            File.Delete(TemporaryPath);
    }
}
