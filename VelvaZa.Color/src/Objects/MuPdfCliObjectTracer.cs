/*
 * Runs mutool's trace command on a PDF and turns its standard output into per-page object lists
 * through TraceParser. TracePageAsync caches single pages in a memory-budget cache sized by
 * EstimateBytes, while TraceDocumentAsync always starts a new process. RunTraceAsync lowers the
 * process priority, collects stderr up to a cap and parses stdout on a worker task. It kills the
 * process on cancellation or timeout, and filtered stderr lines become warnings on every returned
 * page.
 */
using System.Diagnostics;
using System.Text;
using VelvaZa.Core.Cache;

namespace VelvaZa.Color.Objects;

/// <summary>
/// Liest die gezeichneten Objekte von PDF-Seiten ueber <c>mutool trace</c> aus und cacht
/// einzelne Seiten nach Inhalts-Hash, Seitennummer und Box.
/// </summary>
public sealed class MuPdfCliObjectTracer {
	public const long DefaultCacheBudgetBytes = 64L * 1024 * 1024;

	public string MutoolPath { get; }
	public bool IsAvailable => File.Exists(MutoolPath);
	public TimeSpan Timeout { get; init; } = TimeSpan.FromMinutes(2);
	public MemoryBudgetCache<string, PageObjects> Cache { get; }

	/// <summary>
	/// A null path falls back to the locator, then the bundled path, and existence is only checked
	/// when a trace runs.
	/// </summary>
	public MuPdfCliObjectTracer(string mutoolPath = null, long cacheBudgetBytes = DefaultCacheBudgetBytes) {
		Cache = new MemoryBudgetCache<string, PageObjects>(cacheBudgetBytes, EstimateBytes);
		MutoolPath = mutoolPath ?? MutoolLocator.Find() ?? MutoolLocator.BundledPath();
	}

	public async Task<PageObjects> TracePageAsync(string pdfPath, int pageNumber,
			string box = "CropBox", CancellationToken ct = default) {
		if (pageNumber < 1)
			throw new ArgumentOutOfRangeException(nameof(pageNumber));
		pdfPath = Path.GetFullPath(pdfPath);
		string contentHash = await FileHasher.HashFileAsync(pdfPath, ct);
		// Keying on the content hash means an edited file at the same path misses the cache, and
		// including the box keeps CropBox and other box traces of one page apart.
		string key = $"{contentHash}|{pageNumber}|{box}";
		if (Cache.TryGet(key, out var hit))
			return hit;

		var pages = await RunTraceAsync(pdfPath, pageNumber.ToString(), box, ct);
		var page = pages.FirstOrDefault(p => p.Page == pageNumber)
			?? throw new SeparationRenderException($"mutool trace returned no page {pageNumber} (out of range?)");
		Cache.Set(key, page);
		return page;
	}

	public Task<List<PageObjects>> TraceDocumentAsync(string pdfPath,
			string pages = null, string box = "CropBox", CancellationToken ct = default)
		=> RunTraceAsync(Path.GetFullPath(pdfPath), pages, box, ct);

	public void ClearCache() => Cache.Clear();

	/// <summary>
	/// A rough size estimate; for example, two objects with 3 parts and a 4-character color, and no
	/// warnings, give 512 + 2 × (360 + 96 + 8) = 1440 bytes.
	/// </summary>
	public static long EstimateBytes(PageObjects p) {
		long size = 512;
		foreach (var o in p.Objects)
			size += 360 + (o.Parts?.Count ?? 0) * 32 + (o.Color?.Length ?? 0) * 2;
		foreach (string warning in p.Warnings)
			size += 40 + warning.Length * 2;
		return size;
	}

	async Task<List<PageObjects>> RunTraceAsync(string pdfPath, string pages, string box, CancellationToken ct) {
		if (!IsAvailable)
			throw new SeparationRenderException($"mutool not found: {MutoolPath}");

		var sw = Stopwatch.StartNew();
		var psi = new ProcessStartInfo(MutoolPath) {
			UseShellExecute = false,
			CreateNoWindow = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			StandardOutputEncoding = new UTF8Encoding(false),
			StandardErrorEncoding = new UTF8Encoding(false),
		};
		psi.ArgumentList.Add("trace");
		psi.ArgumentList.Add("-b");
		psi.ArgumentList.Add(box);
		psi.ArgumentList.Add(pdfPath);
		if (!string.IsNullOrEmpty(pages))
			psi.ArgumentList.Add(pages);

		// Linked so that both the caller's token and the timeout cancel the parse and the wait.
		using var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
		timeout.CancelAfter(Timeout);

		using var p = new Process { StartInfo = psi };
		var stderr = new StringBuilder();
		p.ErrorDataReceived += (_, e) => {
			if (e.Data is null)
				return;
			lock (stderr) {
				if (stderr.Length < 8000)
					stderr.AppendLine(e.Data);
			}
		};
		if (!p.Start())
			throw new SeparationRenderException("could not start mutool");
		try {
			p.PriorityClass = ProcessPriorityClass.BelowNormal;
		} catch {
			// Herunterstufen ist Risikominderung, aber keine Trace-Bedingung.
		}
		p.BeginErrorReadLine();

		List<PageObjects> result;
		void Kill() {
			try {
				if (!p.HasExited)
					p.Kill(entireProcessTree: true);
			} catch {
				// Der Prozess kann inzwischen bereits beendet sein.
			}
		}
		// Killing mutool on cancellation closes its stdout, so a blocked read returns.
		using var killOnCancel = timeout.Token.Register(Kill);
		try {
			result = await Task.Run(() => TraceParser.Parse(p.StandardOutput, timeout.Token), timeout.Token);
			await p.WaitForExitAsync(timeout.Token);
		} catch (OperationCanceledException) {
			Kill();
			// Caller cancellation propagates as is, and any other cancellation here came from the
			// timeout.
			if (ct.IsCancellationRequested)
				throw;
			throw new SeparationRenderException($"mutool trace timed out after {Timeout.TotalSeconds:F0} s");
		}
		// The parameterless wait lets the asynchronous stderr handler finish delivering lines
		// before the buffer is read.
		p.WaitForExit();
		string err;
		lock (stderr)
			err = stderr.ToString();

		// A nonzero exit code is tolerated as long as at least one page was parsed.
		if (p.ExitCode != 0 && result.Count == 0)
			throw new SeparationRenderException($"mutool trace failed (exit {p.ExitCode}): {err.Trim()}");

		var warnings = err.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
			.Where(l => !MuPdfCliSeparationRenderer.IsNoise(l)).Distinct().Take(10).Select(l => "mupdf: " + l).ToList();
		foreach (var page in result) {
			page.Warnings.AddRange(warnings);
			page.TraceTime = sw.Elapsed;
		}
		return result;
	}
}
