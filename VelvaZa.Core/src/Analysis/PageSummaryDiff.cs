using System.Globalization;
using VelvaZa.Core.Model;
using VelvaZa.Localization;

namespace VelvaZa.Core.Analysis;

/// <summary>
/// Строит сводку документа (<see cref="DocumentSummary"/>) из фактов страниц и
/// определяет отклонения страниц: доминирующее «большинство» и меньшинства, отличные от него.
/// Чистая логика без ввода-вывода и параллельности — удобна для модульных тестов.
/// </summary>
public static class PageSummaryDiff
{
    /// <summary>Стабильный идентификатор анализатора документной сводки в результат.</summary>
    public const string AnalyzerId = "docsummary";

    /// <summary>
    /// Собирает факты страниц из вывода блоко-анализатора и цветовых фактов; страниц
    /// ровно столько и в том же порядке, сколько в <paramref name="boxes"/>.
    /// </summary>
    public static List<PageSummary> Build(
        BoxesAnalysisResult boxes, IReadOnlyList<PageColorFacts>? color)
    {
        Dictionary<int, PageColorFacts> byPage = color == null
            ? new()
            : color.GroupBy(c => c.PageNumber).ToDictionary(g => g.Key, g => g.First());

        return boxes.Pages.Select(p =>
        {
            VelvaZa.Core.Model.PdfRectangle media = p.Boxes.EffectiveMediaBox;
            var trim = p.Boxes.EffectiveTrimBox;
            return new PageSummary
            {
                PageNumber = p.PageNumber,
                MediaWidthMm = media.WidthMm,
                MediaHeightMm = media.HeightMm,
                TrimWidthMm = trim?.WidthMm,
                TrimHeightMm = trim?.HeightMm,
                HasTrimBox = p.HasTrimBox,
                HasBleedBox = p.Boxes.BleedBox is not null,
                Bleed = p.CalculatedBleed,
                Rotation = ((p.Boxes.Rotation % 360) + 360) % 360,
                Color = byPage.GetValueOrDefault(p.PageNumber)
            };
        }).ToList();
    }

    /// <summary>
    /// Строит блок документной сводки и его отклонения.
    /// </summary>
    public static DocumentSummary Summarize(
        IReadOnlyList<PageSummary> pages, TimeSpan duration = default)
    {
        (List<PageDeviation> deviations, string? sizeMajority, string? boxesMajority,
            int rotationMajority) = ComputeCore(pages);
        return new DocumentSummary
        {
            AnalyzerId = AnalyzerId,
            Duration = duration,
            PageCount = pages.Count,
            Pages = [.. pages],
            Deviations = deviations,
            MajoritySize = sizeMajority,
            MajorityBoxes = boxesMajority,
            MajorityRotation = rotationMajority
        };
    }

    /// <summary>
    /// Отклонения страниц против документа: каждое «меньшинство» — группа страниц,
    /// отличающихся от «большинства» по формату, набору областей или повороту,
    /// а также сведения о цвете страниц.
    /// </summary>
    public static List<PageDeviation> Compute(IReadOnlyList<PageSummary> pages)
        => ComputeCore(pages).Deviations;

    private static (List<PageDeviation> Deviations, string? SizeMajority, string? BoxesMajority, int RotationMajority) ComputeCore(
        IReadOnlyList<PageSummary> pages)
    {
        var result = new List<PageDeviation>();
        if (pages.Count == 0)
            return (result, null, null, 0);

        int total = pages.Count;

        // Страницы формата / области / разворота — вне зависимости от цвета, в порядке
        // разбора. Большинством считается большая часть; при равенстве долей — та,
        // страницы которой стоят раньше. Ровные документы отклонений не дают.
        string sizeMajority = Majority(pages, p => p.SizeKey);
        foreach ((string size, List<int> group) in Minorities(pages, p => p.SizeKey, sizeMajority))
        {
            result.Add(new PageDeviation
            {
                Kind = PageDeviationKind.Size,
                Level = WarningLevel.Warning,
                TitleRu = Texts.Common.PageSummaryDiff_ComputeCore(size, sizeMajority),
                Pages = group
            });
        }

        string boxesMajority = Majority(pages, p => p.BoxesKey);
        foreach ((string boxes, List<int> group) in Minorities(pages, p => p.BoxesKey, boxesMajority))
        {
            result.Add(new PageDeviation
            {
                Kind = PageDeviationKind.Boxes,
                Level = WarningLevel.Warning,
                TitleRu = Texts.Common.PageSummaryDiff_ComputeCore_2(boxes, boxesMajority),
                Pages = group
            });
        }

        string rotationMajorityKey = Majority(pages, p => p.Rotation.ToString(CultureInfo.InvariantCulture));
        int rotationMajority = int.Parse(rotationMajorityKey, CultureInfo.InvariantCulture);
        foreach ((string rotationKey, List<int> group) in Minorities(pages, p => p.Rotation.ToString(CultureInfo.InvariantCulture), rotationMajorityKey))
        {
            result.Add(new PageDeviation
            {
                Kind = PageDeviationKind.Rotation,
                Level = WarningLevel.Info,
                TitleRu = Texts.Common.PageSummaryDiff_ComputeCore_3(rotationKey, rotationMajority),
                Pages = group
            });
        }

        // Факты цвета — только у страниц, для которых они собраны.
        List<PageSummary> colored = pages.Where(p => p.Color is not null).ToList();
        if (colored.Count > 0)
        {
            Flag(result, colored, total, p => p.Color!.Rgb, PageDeviationKind.Rgb, WarningLevel.Warning,
                c => c.Color!.RgbImages > 0 ? Texts.Common.PageSummaryDiff_ComputeCore_4 : Texts.Common.PageSummaryDiff_ComputeCore_5,
                Texts.Common.PageSummaryDiff_ComputeCore_6);

            // Информационно: наборы плашечных красок группами, а также прозрачность и наложение.
            foreach (var g in colored.Where(p => p.Color!.Spots.Count > 0)
                         .GroupBy(p => string.Join(", ", p.Color!.Spots.OrderBy(s => s, StringComparer.OrdinalIgnoreCase)),
                             StringComparer.OrdinalIgnoreCase)
                         .OrderBy(g => g.Min(p => p.PageNumber)))
            {
                bool allHere = g.Count() == total;
                result.Add(new PageDeviation
                {
                    Kind = PageDeviationKind.Spots,
                    Level = WarningLevel.Info,
                    TitleRu = allHere
                        ? Texts.Common.PageSummaryDiff_ComputeCore_7(g.Key)
                        : Texts.Common.PageSummaryDiff_ComputeCore_8(g.Key),
                    Pages = allHere ? [] : [.. g.Select(p => p.PageNumber).OrderBy(x => x)]
                });
            }

            Minority(result, colored, p => p.Color!.Transparency, PageDeviationKind.Transparency,
                Texts.Common.PageSummaryDiff_ComputeCore_9, Texts.Common.PageSummaryDiff_ComputeCore_10);
            Minority(result, colored, p => p.Color!.Overprint, PageDeviationKind.Overprint,
                Texts.Common.PageSummaryDiff_ComputeCore_11, Texts.Common.PageSummaryDiff_ComputeCore_12);

            // Страницы с ошибкой разбора цветовых фактов помечаются отдельной группой.
            List<int> errorPages = [.. colored.Where(p => p.Color!.Error).Select(p => p.PageNumber)];
            if (errorPages.Count > 0)
            {
                result.Add(new PageDeviation
                {
                    Kind = PageDeviationKind.AnalysisError,
                    Level = WarningLevel.Warning,
                    TitleRu = Texts.Common.PageFindings_Titles,
                    Pages = errorPages
                });
            }
        }

        return (result, sizeMajority, boxesMajority, rotationMajority);
    }

    private static void Flag(List<PageDeviation> result, List<PageSummary> pages, int total,
        Func<PageSummary, bool> has, PageDeviationKind kind, WarningLevel level,
        Func<PageSummary, string> title, string allTitle)
    {
        List<PageSummary> yes = [.. pages.Where(has)];
        if (yes.Count == 0)
            return;
        bool all = yes.Count == total;
        result.Add(new PageDeviation
        {
            Kind = kind,
            Level = level,
            TitleRu = all ? allTitle : title(yes.FirstOrDefault(p => p.Color!.RgbImages > 0) ?? yes[0]),
            Pages = all ? [] : [.. yes.Select(p => p.PageNumber).OrderBy(x => x)]
        });
    }

    private static void Minority(List<PageDeviation> result, List<PageSummary> pages,
        Func<PageSummary, bool> has, PageDeviationKind kind, string withTitle, string withoutTitle)
    {
        List<int> yes = [.. pages.Where(has).Select(p => p.PageNumber).OrderBy(x => x)];
        int no = pages.Count - yes.Count;
        if (yes.Count == 0 || no == 0)
            return;
        if (yes.Count <= no)
            result.Add(new PageDeviation { Kind = kind, Level = WarningLevel.Info, TitleRu = withTitle, Pages = yes });
        else
            result.Add(new PageDeviation { Kind = kind, Level = WarningLevel.Info, TitleRu = withoutTitle, Pages = [.. pages.Where(p => !has(p)).Select(p => p.PageNumber).OrderBy(x => x)] });
    }

    /// <summary>
    /// Ключ доминирующей группы: больше страниц, при равенстве — та, у которой
    /// раньше первая страница (документ-первый).
    /// </summary>
    private static string Majority(IReadOnlyList<PageSummary> pages, Func<PageSummary, string> key)
        => pages.GroupBy(key).OrderByDescending(g => g.Count()).ThenBy(g => g.Min(p => p.PageNumber)).First().Key;

    /// <summary>
    /// Меньшинские группы: не доминирующие по ключу, в порядке номеров первых страниц.
    /// </summary>
    private static IEnumerable<(string Size, List<int> Group)> Minorities(
        IReadOnlyList<PageSummary> pages, Func<PageSummary, string> key, string majority)
        => pages.GroupBy(key).Where(g => g.Key != majority)
            .OrderBy(g => g.Min(p => p.PageNumber))
            .Select(g => (g.Key, g.Select(p => p.PageNumber).OrderBy(x => x).ToList()));

    /// <summary>Сворачивает номера страниц в диапазоны.</summary>
    public static string FormatRanges(IEnumerable<int> pages) => PageRanges.Format(pages);

}

/// <summary>
/// Сводка разрешения изображений страницы.
/// </summary>
public sealed class PageResolution
{
    /// <summary>Номер страницы.</summary>
    public required int PageNumber { get; init; }

    /// <summary>Число изображений на странице.</summary>
    public required int Images { get; init; }

    /// <summary>Минимальное разрешение изображений; <c>null</c> — изображений нет.</summary>
    public required double? MinPpi { get; init; }

    /// <summary>Худший уровень разрешения страницы.</summary>
    public required PpiLevel WorstLevel { get; init; }
}
