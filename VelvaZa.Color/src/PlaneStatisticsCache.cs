/*
 * Keeps verified per-page colour statistics on disk in a directory held exclusively through an
 * open lock file, and pairs ICC print conditions with renderers that produce separation and
 * soft-proof images. The cache rebuilds its in-memory index from the files it finds. Each later
 * write runs under one lock: validate, write a temporary file, evict the oldest entries until the
 * budget fits, then rename into place. A print profile is read and checked once. A proof session
 * then renders with it and a profile snapshot, rejecting rasters whose output condition differs
 * from the one selected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace VelvaZa.Color;

/// <summary>Observable state of a verified generic-statistics result cache.</summary>
public sealed record PlaneStatisticsCacheInfo(int Entries, long Bytes, PlaneStatisticsCacheBudget Budget, long Hits,
	long Misses, long Evictions, long InvalidEntries);

/// <summary>Thread-safe exclusive disk cache for independent streaming plane statistics.</summary>
public sealed class PlaneStatisticsCache : IDisposable
{
	public PlaneStatisticsCache(string directory, PlaneStatisticsCacheBudget? budget = null)
	{
		this.budget = budget ?? new(16L << 20, 128, 1 << 20);
		this.budget.Validate();
		this.directory = Path.GetFullPath(directory);
		Directory.CreateDirectory(this.directory);
		// The lock file is opened with FileShare.None and kept open for the cache's lifetime, so
		// another open of it with sharing rules fails while this instance holds it.
		lease = new FileStream(Path.Combine(this.directory, ".cache.lock"), FileMode.OpenOrCreate,
			FileAccess.ReadWrite, FileShare.None);
		try
		{
			foreach (string path in Directory.EnumerateFiles(this.directory))
			{
				string key = Path.GetFileNameWithoutExtension(path);
				if (!IsKey(key))
					continue;
				// Leftover temporary files come from writes that never reached the rename in
				// Store, so they are dropped.
				if (Path.GetExtension(path) == ".tmp")
					File.Delete(path);
				else if (Path.GetExtension(path) == ".pstats")
				{
					FileInfo info = new(path);
					// An entry needs the 10-byte magic, the 32-byte SHA-256 and at least one
					// payload byte, so a 42-byte file is deleted and a 43-byte one kept; files
					// above the per-entry limit are deleted too and counted as invalid.
					if (info.Length <= Magic.Length + 32 || info.Length > this.budget.MaximumEntryBytes)
					{
						File.Delete(path);
						invalid++;
						continue;
					}
					// The file's last-write time, which Store set, becomes its access stamp, so
					// eviction order survives restarts; clock is raised so new stamps stay above
					// every loaded one.
					entries.Add(key, new(info.Length, info.LastWriteTimeUtc.Ticks));
					bytes += info.Length;
					clock = Math.Max(clock, info.LastWriteTimeUtc.Ticks);
					// Trimming after each file keeps the index within budget even when the
					// directory holds more than the budget allows.
					Trim();
				}
			}
		}
		catch
		{
			// The lease is released before rethrowing because a throwing constructor leaves no
			// object to dispose.
			lease.Dispose();
			throw;
		}
	}

	/// <summary>Logical-byte budget; physical allocation may be larger on compressing filesystems.</summary>
	/// <returns>An immutable snapshot of occupancy and hit/miss/eviction counters.</returns>
	public PlaneStatisticsCacheInfo Info
	{
		get
		{
			lock (gate)
			{
				ObjectDisposedException.ThrowIf(disposed, this);
				return new(entries.Count, bytes, budget, hits, misses, evictions, invalid);
			}
		}
	}

	/// <summary>Validates and atomically publishes one complete statistics result.</summary>
	public bool Store(StoredPlaneStatisticsResult result)
	{
		Validate(result);
		// Serialising before the lock keeps JSON work from blocking other callers; size is the
		// exact file length of magic, hash and payload.
		byte[] payload = JsonSerializer.SerializeToUtf8Bytes(result, Json);
		long size = Magic.Length + 32L + payload.Length;
		lock (gate)
		{
			ObjectDisposedException.ThrowIf(disposed, this);
			// A result that could never fit is refused with false instead of emptying the cache
			// for it.
			if (size > budget.MaximumEntryBytes || size > budget.MaximumBytes)
				return false;
			string key = result.Fingerprint;
			string temporary = Path.Combine(directory, key + ".tmp");
			try
			{
				// Data is flushed under a temporary name first, so an interrupted write never
				// leaves a partial .pstats file for the constructor to index.
				using (FileStream stream = new(temporary, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					stream.Write(Magic);
					stream.Write(SHA256.HashData(payload));
					stream.Write(payload);
					stream.Flush(true);
				}
				// Removing an existing entry first keeps its bytes from being counted twice while
				// making room.
				if (entries.ContainsKey(key))
					Remove(key);
				// Evicts until one more entry and size more bytes fit: with 128 budget bytes, 100
				// used and size 40, eviction continues until at most 88 remain.
				while (entries.Count >= budget.MaximumEntries || bytes > budget.MaximumBytes - size)
					EvictOldest();
				long access = NextAccess();
				// Stamping the write time lets a restart recover the same eviction order.
				File.SetLastWriteTimeUtc(temporary, new(access, DateTimeKind.Utc));
				File.Move(temporary, FileFor(key), true);
				entries.Add(key, new(size, access));
				bytes += size;
				return true;
			}
			finally
			{
				// After a successful move the temporary no longer exists and File.Delete ignores
				// missing files; after a failure this removes the partial file.
				File.Delete(temporary);
			}
		}
	}

	/// <summary>
	/// Stamps strictly increase even when the system clock stalls or steps back: with clock at 500
	/// and now 480, the next stamp is 501.
	/// </summary>
	private long NextAccess() => clock = Math.Max(DateTime.UtcNow.Ticks, clock + 1);
	private string FileFor(string key) => Path.Combine(directory, key + ".pstats");
	/// <summary>
	/// Keys must also be lower-case so each fingerprint maps to exactly one file name.
	/// </summary>
	private static bool IsKey(string name) => StoredPlaneStatistics.Hash(name) && name == name.ToLowerInvariant();

	private void Remove(string key)
	{
		File.Delete(FileFor(key));
		if (entries.Remove(key, out Entry? entry))
			bytes -= entry.Bytes;
	}

	private void EvictOldest()
	{
		// The entry with the smallest stamp, the one stored or loaded longest ago, is dropped
		// first.
		string key = entries.MinBy(static p => p.Value.Access).Key;
		Remove(key);
		evictions++;
	}

	private void Trim()
	{
		while (entries.Count > budget.MaximumEntries || bytes > budget.MaximumBytes)
			EvictOldest();
	}

	private static void Validate(StoredPlaneStatisticsResult data)
	{
		ArgumentNullException.ThrowIfNull(data);
		CoverageMoments moments = data.Moments;
		// Malformed input raises an exception, unlike the size check in Store, which returns
		// false.
		if (data.Format != "velvaza.colour-statistics" || data.Version != 1 || !data.SamplesVerified ||
			 !data.IsComplete ||
			 !StoredPlaneStatistics.Hash(data.DocumentSha256) || !IsKey(data.ChannelsFingerprint) || !IsKey(data.Fingerprint) ||
			 data.PageIndex < 0 || data.BytesRead is < 4 or > (1L << 40) ||
			 data.SampleBufferBytes is < 1 or > (64 << 20) ||
			 data.Limitations is null || data.Limitations.Count > 64 ||
			 data.Limitations.Any(static s => s is null || s.Length > 4096) ||
			 moments is null || moments.Plates is null || moments.ProcessHistogram is null)
			throw new InvalidDataException("Invalid verified statistics snapshot");
		int channels = moments.Plates.Count;
		// The first four plates must be process plates in SeparationRaster.ProcessNames order and
		// the rest spot plates. Pixel count must equal the region area (100×50 gives 5000) and fit
		// in the bytes read per plate (20000 bytes over 4 plates allows 5000). The histogram must
		// sum to the pixel count, and its index-weighted total must equal the four process plate
		// sums: buckets 0:2 and 10:1 require process sums totalling 10.
		if (channels is < 4 or > 64 || moments.Plates.Any(static p => p is null || string.IsNullOrEmpty(p.Name) || p.Name.Length > 1024) ||
			 !moments.Plates.Take(4).Select(static p => p.Name).SequenceEqual(SeparationRaster.ProcessNames) ||
			 moments.Plates.Take(4).Any(static p => p.Kind != PlateKind.Process) ||
			 moments.Plates.Skip(4).Any(static p => p.Kind != PlateKind.Spot) ||
			 moments.Region.X < 0 || moments.Region.Y < 0 || moments.Region.Width < 0 || moments.Region.Height < 0 ||
			 moments.PixelCount != (long)moments.Region.Width * moments.Region.Height ||
			 moments.PixelCount is < 0 || moments.PixelCount > data.BytesRead / moments.Plates.Count ||
			 !double.IsFinite(moments.Dpi) || moments.Dpi <= 0 ||
			 moments.TotalInkMaximum is < 0 || moments.TotalInkMaximum > channels * 255 ||
			 moments.ProcessHistogram.Count != 1021 || moments.ProcessHistogram.Any(v => v < 0 || v > moments.PixelCount) ||
			 moments.ProcessHistogram.Sum() != moments.PixelCount ||
			 moments.Plates.Any(p => p.Sum < 0 || p.Sum > moments.PixelCount * 255) ||
			 moments.Plates.Take(4).Sum(static p => p.Sum) != moments.ProcessHistogram.Select(static (v, i) => v * i).Sum() ||
			 data.Fingerprint != StoredPlaneStatistics.ResultFingerprint(data.ChannelsFingerprint, moments.Region))
			throw new InvalidDataException("Invalid verified statistics snapshot");
	}

	/// <summary>Releases the active process lease.</summary>
	public void Dispose()
	{
		lock (gate)
		{
			// Repeated Dispose calls return early so the lease is disposed once; later Info or
			// Store calls throw ObjectDisposedException.
			if (disposed)
				return;
			disposed = true;
			entries.Clear();
			lease.Dispose();
		}
	}

	private readonly string directory;
	private readonly PlaneStatisticsCacheBudget budget;
	private readonly FileStream lease;
	private long bytes;
	private long clock;
	private long hits;
	private long misses;
	private long evictions;
	private long invalid;
	private bool disposed;
	private readonly object gate = new();
	private readonly Dictionary<string, Entry> entries = new(StringComparer.Ordinal);

	private static readonly byte[] Magic = "PDFMSTAT1\n"u8.ToArray();
	private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
	private sealed record Entry(long Bytes, long Access);
}

/// <summary>Concrete immutable print condition used to prepare both Separations and the paired soft proof.</summary>
public sealed class PrintProofProfile
{
	/// <summary>
	/// Profile bytes read once in Open; sessions convert with these rather than rereading the file.
	/// </summary>
	internal byte[] Icc { get; }
	public string Path { get; }
	public string Description { get; }
	public string Sha256 { get; }
	private PrintProofProfile(string path, string description, byte[] icc, string sha256)
	{
		Path = path;
		Description = description;
		Icc = icc;
		Sha256 = sha256;
	}

	/// <summary>Reads and semantically validates a printer/press ICC exactly once.</summary>
	public static PrintProofProfile Open(string path, bool rgbDestination)
	{
		// The full path is kept so VerifyRevision rereads the same file whatever the working
		// directory later becomes.
		path = System.IO.Path.GetFullPath(path);
		(byte[] icc, string sha256) = Native.IccProfileBytes.Read(path, 32 << 20);
		var info = Native.PdfmNative.IccInfo(icc);
		// Bytes 16 to 19 of an ICC header hold the data colour space signature, which must match
		// the requested destination.
		if (info is null || !icc.AsSpan(16, 4).SequenceEqual(rgbDestination ? "RGB "u8 : "CMYK"u8))
			throw new InvalidDataException("Invalid proof ICC colour space");
		// A one-colour trial conversion runs the profile in the direction it will be used: as
		// destination for an RGB condition, as source for CMYK.
		if (rgbDestination) Native.PdfmNative.IccConvert(null, true, icc, false, 1, true, new float[] { 50f, 0f, 0f }, 1, 3);
		else Native.PdfmNative.IccConvert(icc, false, null, true, 1, true, new float[4], 1, 3);
		string description = info.Value.Item3;
		// A blank description falls back to the file name.
		return new(path, string.IsNullOrWhiteSpace(description) ? System.IO.Path.GetFileName(path) : description, icc,
			sha256);
	}

	/// <summary>Fails when the selected condition file changed after it was parsed.</summary>
	public void VerifyRevision()
	{
		// A fresh hash detects a file replaced after Open before its old bytes are relied on.
		if (Native.IccProfileBytes.Read(Path, 32 << 20).Item2 != Sha256)
			throw new InvalidDataException("Print profile changed after selection");
	}
}

/// <summary>Render Separations and soft-proof previews from the same one-snapshot print condition.</summary>
public sealed class PrintProofSession : IDisposable
{
	private readonly ColorProfileSnapshot _profiles;
	private readonly PrintProofProfile _rgb;
	private readonly RenderingIntent _intent;
	private readonly bool _bpc;
	/// <summary>
	/// True when no replacement CMYK profile is given, so rasters must carry the document's own
	/// output intent.
	/// </summary>
	private readonly bool _embeddedCondition;

	public PrintProofSession(PrintProofProfile rgb, PrintProofProfile? cmyk, RenderingIntent intent, bool bpc)
	{
		_rgb = rgb;
		_intent = intent;
		_bpc = bpc;
		_embeddedCondition = cmyk is null;
		_profiles = new(ColorContext.Default with { OutputProfilePath = cmyk?.Path }, null);
		// The snapshot reads the output profile itself; its hash must equal the one from Open,
		// otherwise the snapshot is released before throwing.
		if (cmyk is not null && !_profiles.Profiles.Any(p => p.Role == "output" && p.Sha256 == cmyk.Sha256))
		{
			_profiles.Dispose();
			throw new InvalidDataException("Print proof condition changed after selection");
		}
	}

	/// <summary>Render print Separations with the embedded output or selected replacement condition.</summary>
	public Task<(byte[] Bgra, int Width, int Height)> RenderAsync(Native.MuPdfNativeSeparationRenderer renderer,
		PdfCore.Documents.PdfSourceSession source, int page, int dpi, PixelRect? clip, CancellationToken ct) =>
		RenderAsync(renderer, source, page, dpi, clip, _rgb.Icc, ct);

	/// <summary>Render a non-colour-managed print preview and optionally screen-proof it with the same RGB print condition.</summary>
	public async Task<(byte[] Bgra, int Width, int Height)> RenderPreviewAsync(Native.MuPdfNativeSeparationRenderer renderer,
		PdfCore.Documents.PdfSourceSession source, int page, int dpi, byte[] monitorIcc, bool screenProof, CancellationToken ct)
	{
		// For a screen proof the page renders into the RGB print condition and is then converted
		// to the monitor; otherwise it renders straight into the monitor profile.
		var image = await RenderAsync(renderer, source, page, dpi, null, screenProof ? _rgb.Icc : monitorIcc, ct).ConfigureAwait(false);
		if (screenProof) ConvertToDisplay(image.Bgra, image.Width, image.Height, monitorIcc, ct);
		return image;
	}

	private async Task<(byte[] Bgra, int Width, int Height)> RenderAsync(Native.MuPdfNativeSeparationRenderer renderer,
		PdfCore.Documents.PdfSourceSession source, int page, int dpi, PixelRect? clip, byte[] destinationIcc,
		CancellationToken ct)
	{
		SeparationRaster raster = await renderer.RenderPrintAsync(source, page, _profiles.Context.WithDpi(dpi), clip, ct)
			.ConfigureAwait(false);
		// Confirms the renderer used the expected source of output condition and returned a
		// profile longer than the 128-byte ICC header.
		if (raster.OutputOrigin != (_embeddedCondition ? OutputProfileOrigin.OutputIntent : OutputProfileOrigin.User) ||
			 raster.OutputProfileIcc is not { Length: > 128 })
			throw new InvalidDataException("The selected print condition was not applied");
		// checked makes an oversized page throw OverflowException, for example 40000×20000×4
		// exceeds the int range.
		byte[] image = new byte[checked(raster.Width * raster.Height * 4)];
		SoftProof.RenderInto(raster, destinationIcc, _intent, false, null, _bpc, image, raster.OutputProfileIcc, ct);
		return (image, raster.Width, raster.Height);
	}

	private void ConvertToDisplay(byte[] bgra, int width, int height, byte[] monitorIcc, CancellationToken ct)
	{
		// Scales a 0..1 result to a byte, rounding and clamping out-of-range values.
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		byte Sample(float value) => (byte)Math.Clamp(MathF.Round(value * 255), 0, 255);
		// Converts in 32-row strips, checking cancellation per strip and keeping the float buffer
		// small; a 70-row image runs strips of 32, 32 and 6 rows.
		for (int y0 = 0; y0 < height; y0 += 32)
		{
			ct.ThrowIfCancellationRequested();
			int rows = Math.Min(32, height - y0);
			int pixels = width * rows;
			Span<byte> pixelBytes = bgra.AsSpan(y0 * width * 4, pixels * 4);
			float[] colours = new float[pixels * 3];
			for (int i = 0; i < pixels; i++)
			{
				// Pixels are stored B, G, R, A, so bytes are swapped into R, G, B floats for
				// conversion and swapped back afterwards.
				colours[i * 3] = pixelBytes[i * 4 + 2] / 255f;
				colours[i * 3 + 1] = pixelBytes[i * 4 + 1] / 255f;
				colours[i * 3 + 2] = pixelBytes[i * 4] / 255f;
			}
			// Converts from the RGB print condition to the monitor profile.
			var converted = Native.PdfmNative.IccConvert(_rgb.Icc, false, monitorIcc, false, 1, true, colours, pixels, 3);
			for (int i = 0; i < pixels; i++)
			{
				pixelBytes[i * 4] = Sample(converted[i * 3 + 2]);
				pixelBytes[i * 4 + 1] = Sample(converted[i * 3 + 1]);
				pixelBytes[i * 4 + 2] = Sample(converted[i * 3]);
				// Alpha is set opaque for every converted pixel.
				pixelBytes[i * 4 + 3] = 255;
			}
		}
	}

	/// <summary>Releases the immutable profile snapshot; no persistent MuPDF profile handle is retained.</summary>
	public void Dispose() => _profiles.Dispose();
}
