using System.Diagnostics;
using VelvaZa.Core.Analysis;
using VelvaZa.Localization;
using VelvaZa.PdfCore.Documents;

namespace VelvaZa.Color;

/// <summary>
/// Новый путь чернил — VelvaZa собственной разводкой (<see cref="ISeparationRenderer"/>,
/// MuPDF и <see cref="VelvaZa.PdfCore"/> нативно) — <b>замена</b> устаревшего
/// <c>MuPdfTacReader</c>: исчерпывающая инвентаризация видит <i>всю</i> палитру (CMYK,
/// CMY, спотовые) и весь аннотационный/формовый контент, вводя 300%/Total Area Coverage.
/// </summary>
public sealed class MuPdfInkCoverageProvider : IInkCoverageProvider
{
	private readonly ISeparationRenderer _renderer;
	private readonly ICoverageCalculator _calculator;

	/// <summary>Контекст разводки: DPI, профиль, выбор страниц — внешним кодом.</summary>
	public ColorContext Context { get; init; } = ColorContext.Default with { Dpi = 300 };

	/// <summary>Порог TAC, % (по умолчанию — 300).</summary>
	public double TacLimit { get; init; } = 300;

	/// <summary>Страницы (1-based); по умолчанию — все.</summary>
	public IReadOnlyList<int>? Pages { get; init; }

	/// <summary>Прогресс (по страницам).</summary>
	public IProgress<AnalysisProgress>? Progress { get; init; }

	/// <summary>Прогресс источника открытия (перекачка входного файла).</summary>
	public IProgress<PdfSourceCaptureProgress>? SourceProgress { get; init; }

	public MuPdfInkCoverageProvider(
		ISeparationRenderer? renderer = null,
		ICoverageCalculator? calculator = null)
	{
		// The long literal keeps 2 × 1024³ (2 GiB, the default separation cache cap) out of int
		// arithmetic, where the constant would overflow.
		_renderer = renderer ?? new MuPdfCliSeparationRenderer(
			null, new SeparationCache(null, 2L * 1024 * 1024 * 1024, null, null), null);
		_calculator = calculator ?? new CoverageCalculator();
	}

	public bool IsAvailable => _renderer.IsAvailable;
	public string ProviderName => "VelvaZa (" + _renderer.EngineId + ")";

	/// <summary>
	/// Открывает файл один раз: приём входа (UNC/URL → кэш) без локальной копии
	/// (<c>SeparationDocuments.OpenDocumentAsync</c>),
	/// затем страница за страницей через открытый документ — без
	/// перечитывания файла и без запуска mutool на каждую страницу.
	/// </summary>
	public async Task<InkCoverageResult> AnalyzeAsync(
		string filePath, CancellationToken cancellationToken = default)
	{
		var sw = Stopwatch.StartNew();
		// The opened document is disposed when the method exits, including on cancellation or a
		// render failure, so no per-page reopen is needed.
		await using var document = await SeparationDocuments
			.OpenDocumentAsync(_renderer, filePath, cancellationToken, SourceProgress)
			.ConfigureAwait(false);
		int count = await document.GetPageCountAsync(cancellationToken).ConfigureAwait(false);
		// Requested pages outside 1..count are dropped silently. Order and duplicates are kept, so
		// a repeated page is rendered twice. If nothing remains, the result has no pages.
		var pages = (Pages ?? Enumerable.Range(1, count))
			.Where(p => p >= 1 && p <= count).ToList();

		var result = new List<PageInkCoverage>();
		var warnings = new List<AnalysisWarning>();
		int done = 0;

		foreach (int page in pages)
		{
			// Checked before each render, so cancellation takes effect between pages and the
			// finished ones are discarded.
			cancellationToken.ThrowIfCancellationRequested();
			var raster = await document.RenderAsync(page, Context, cancellationToken).ConfigureAwait(false);
			// The same TacLimit feeds both the area measurement and the warning text, so the
			// reported threshold matches the measured one.
			var stats = _calculator.Calculate(raster, tacLimit: TacLimit);
			result.Add(ToPage(page, raster, stats));

			// Паспорт страницы — в отчёт: неточность не маскируется цифрами.
			foreach (string w in raster.Warnings.Distinct())
				if (!warnings.Any(x => x.Message == w))
					warnings.Add(new AnalysisWarning
					{
						Level = WarningLevel.Info,
						Code = "engine",
						Message = w,
						MessageRu = w, // ru: движок англоязычен (MuPDF)
						PageNumber = page,
					});

			// 300%-контракт видим в отчёте: превышение TAC-предела — строка,
			// не тихая цифра (AreaOverLimitPercent мерит площадь).
			if (stats.AreaOverLimitPercent > 0)
				warnings.Add(new AnalysisWarning
				{
					Level = WarningLevel.Warning,
					Code = "tac-over-limit",
					PageNumber = page,
					Message = $"Page {page}: TAC above {TacLimit:0}% on {stats.AreaOverLimitPercent:0.###}% " +
					          $"of the area (max {stats.TacMax:0.#}%)",
					MessageRu = Texts.Colour.MuPdfInkCoverageProvider_AnalyzeAsync(page, TacLimit, stats.AreaOverLimitPercent, stats.TacMax),
				});

			// The total is the filtered count, so progress reaches 100% even when Pages listed
			// out-of-range numbers.
			Progress?.Report(new AnalysisProgress(++done, pages.Count));
		}

		// Max and Average throw on an empty sequence, so MaxTac and AverageTac stay null when no
		// page survived the filter.
		return new InkCoverageResult
		{
			AnalyzerId = "ink-coverage",
			Duration = sw.Elapsed,
			Pages = result,
			MaxTac = result.Count == 0 ? null : result.Max(p => p.MaxTac),
			AverageTac = result.Count == 0 ? null : result.Average(p => p.TotalAreaCoverage),
			TacLimit = TacLimit,
			Dpi = Context.Dpi,
			Engine = _renderer.EngineId,
			Warnings = warnings,
		};
	}

	/// <summary>
	/// Process inks are read by the fixed names Cyan, Magenta, Yellow and Black. Spot plates are
	/// keyed by ink name, and ToDictionary throws if two spot plates share a name.
	/// </summary>
	public static PageInkCoverage ToPage(int page, SeparationRaster raster, CoverageStats s) =>
		new()
		{
			PageNumber = page,
			CyanPercent = s["Cyan"],
			MagentaPercent = s["Magenta"],
			YellowPercent = s["Yellow"],
			BlackPercent = s["Black"],
			SpotPercents = s.Inks.Where(i => i.Kind == PlateKind.Spot)
				.ToDictionary(i => i.Name, i => i.Percent),
			TotalAreaCoverage = s.TacMean,
			MaxTac = s.TacMax,
			TacP999 = s.TacP999,
			AreaOverTacLimitPercent = s.AreaOverLimitPercent,
			WidthPx = raster.Width,
			HeightPx = raster.Height,
			OutputProfile = raster.OutputProfileDescription,
			Passport = raster.Passport,
		};
}
