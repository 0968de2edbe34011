using System;
using System.Collections.Generic;
using System.Linq;
using static VelvaZa.Localization.Texts;

namespace VelvaZa.Core.Model;

/// <summary>
/// Единая политика разрешения: пороги для цветных/полутоновых и для 1-битных
/// изображений; <see cref="ThresholdsFor"/> — единственный источник порогов,
/// вместо копирования цепочек по классам.
///
/// Значения по умолчанию 300 / 200 / 150 (Target / Warn / Error), для 1-битных
/// цель 1200. Разрешение — всегда эффективное (<c>ImageInfo.MinEffectivePpi</c>);
/// пренебрежимо малые изображения получают уровень Ignored.
/// </summary>
public sealed record ResolutionPolicy(
    double Target = 300,
    double Warn = 200,
    double Error = 150,
    double TargetOneBit = 1200)
{
    /// <summary>
    /// Shared default instance. Positional record properties are init-only, so a variant made with
    /// `with` is a new instance and Default stays unchanged.
    /// </summary>
    public static ResolutionPolicy Default { get; } = new();

    /// <summary>
    /// Допуск равенства цели: значение, меньшее цели не более чем на 0.5%
    /// (например, 299.6 ppi при цели 300), считается достижением цели.
    /// </summary>
    public const double TargetTolerance = 0.005;

    /// <summary>Пороги (Ok / Warn / Error) для цвет/градации и для 1-битного.</summary>
    public (double Ok, double Warn, double Error) ThresholdsFor(bool oneBit)
    {
        // Colour and greyscale images use the thresholds exactly as configured.
        if (!oneBit)
        {
            return (Target, Warn, Error);
        }
        // 1-битные: пороги Warn/Error масштабируются отношением TargetOneBit / Target
        // (по умолчанию в 4 раза).
        double factor = Target > 0 ? TargetOneBit / Target : 4.0;
        // With the defaults, the factor is 1200 / 300 = 4, so one-bit images get Warn 800 and
        // Error 600. If Target is zero or negative, the factor falls back to 4.
        return (TargetOneBit, Warn * factor, Error * factor);
    }

    /// <summary>
    /// Пренебрежимо малое изображение (меньшая сторона ≤ 2px, без роли маски) —
    /// уровень Ignored.
    /// </summary>
    public static bool IsNegligible(ImageInfo img)
        => img.MaskCarrier == VelvaZa.Core.Analysis.MaskCarrier.State.None && Math.Min(img.PixelWidth, img.PixelHeight) <= 2;

    /// <summary>
    /// Классификация по эффективному ppi: достижение цели — с допуском
    /// <see cref="TargetTolerance"/>, ниже цели сравнение идёт по округлённому
    /// до целых ppi значению.
    /// </summary>
    public PpiLevel Classify(double? ppi, bool oneBit)
    {
        // This must come before any comparison. NaN fails every `>=` test, so without this check
        // it would fall through to VeryLow.
        if (ppi is null or double.NaN)
        {
            return PpiLevel.Unknown;
        }

        var (ok, warn, error) = ThresholdsFor(oneBit);
        // The tolerance applies only to the target. With a target of 300, the bound is 300 * 0.995
        // = 298.5, so 298.5 counts as Ok and 298.4 does not.
        if (ppi.Value >= ok * (1.0 - TargetTolerance))
        {
            return PpiLevel.Ok;
        }

        // Ниже цели: сравнение с порогами по округлённому до целых ppi значению.
        double c = Math.Round(ppi.Value);
        // Math.Round uses banker's rounding. With the defaults, 199.5 rounds to 200 and is
        // BelowTarget, and 149.6 rounds to 150 and is Low.
        if (c >= warn)
        {
            return PpiLevel.BelowTarget;
        }
        if (c >= error)
        {
            return PpiLevel.Low;
        }
        // This also catches negative values and negative infinity. Positive infinity returns Ok
        // above.
        return PpiLevel.VeryLow;
    }

    /// <summary>
    /// The negligible check runs first, so a tiny image is Ignored even when its ppi is null.
    /// </summary>
    public PpiLevel Classify(ImageInfo img)
        => IsNegligible(img) ? PpiLevel.Ignored : Classify(img.MinEffectivePpi, img.IsOneBit);

    /// <summary>
    /// Изображение с самым низким разрешением относительно цели: 1-битные
    /// сравниваются с учётом в 4 раза более высокой цели; пренебрежимо малые
    /// не участвуют.
    /// </summary>
    public static ImageInfo? Lowest(IEnumerable<ImageInfo> images)
        => images
            .Where(i => i.MinEffectivePpi.HasValue && !IsNegligible(i))
            .OrderBy(i => i.MinEffectivePpi!.Value / (i.IsOneBit ? 1200.0 : 300.0))
            .ThenBy(i => i.PageNumber)
            .ThenBy(i => i.PageImageIndex)
            .FirstOrDefault();

    /// <summary>Русские подзаголовки уровней политики (вывод отчёта, единый текст).</summary>
    public static string LevelTextRu(PpiLevel l) => l switch
    {
        PpiLevel.Ok => VelvaZa.Localization.Texts.Images.ResolutionPolicy_LevelTextRu,
        PpiLevel.BelowTarget => VelvaZa.Localization.Texts.Images.ResolutionPolicy_LevelTextRu_2,
        PpiLevel.Low => VelvaZa.Localization.Texts.Images.ResolutionPolicy_LevelTextRu_3,
        PpiLevel.VeryLow => VelvaZa.Localization.Texts.Images.ResolutionPolicy_LevelTextRu_4,
        PpiLevel.Ignored => VelvaZa.Localization.Texts.Images.ResolutionPolicy_LevelTextRu_5,
        _ => VelvaZa.Localization.Texts.Images.ResolutionPolicy_LevelTextRu_6,
    };
}

/// <summary>
/// Упрощённые пороги разрешения: уровень определяется сравнением ppi с
/// границами «не выше» (по умолчанию 149 / 95 для цветных и 349 для 1-битных).
/// </summary>
public sealed record ImageResolutionThresholds(
    double WarnAtOrBelow = 149,
    double ErrorAtOrBelow = 95,
    double OneBitWarnAtOrBelow = 349)
{
    /// <summary>
    /// Shared default instance. Its bounds are inclusive: a value equal to a bound falls into the
    /// lower level.
    /// </summary>
    public static ImageResolutionThresholds Default { get; } = new();

    /// <summary>Классификация по границам «не выше».</summary>
    public PpiLevel Classify(double? ppi, bool oneBit)
    {
        // NaN and null are handled here because NaN fails every `<=` test and would otherwise be
        // classified as Ok.
        if (ppi is null or double.NaN)
        {
            return PpiLevel.Unknown;
        }
        if (oneBit)
        {
            // One-bit images only ever get Low or Ok, never VeryLow or BelowTarget. With the
            // defaults, 349 is Low and 349.5 is Ok. There is no rounding here.
            return ppi.Value <= OneBitWarnAtOrBelow ? PpiLevel.Low : PpiLevel.Ok;
        }
        // The error bound is checked before the warn bound because it is the lower one. With the
        // defaults, 95 is VeryLow, 96 to 149 is Low, and 149.1 is Ok.
        if (ppi.Value <= ErrorAtOrBelow)
        {
            return PpiLevel.VeryLow;
        }
        return ppi.Value <= WarnAtOrBelow ? PpiLevel.Low : PpiLevel.Ok;
    }

    /// <summary>Классификация по минимальному эффективному разрешению; пренебрежимо малые — Ignored.</summary>
    public PpiLevel Classify(ImageInfo img)
        => ResolutionPolicy.IsNegligible(img) ? PpiLevel.Ignored : Classify(img.MinEffectivePpi, img.IsOneBit);

    /// <summary>Изображение с самым низким разрешением относительно порога предупреждения.</summary>
    public ImageInfo? Lowest(IEnumerable<ImageInfo> images)
        => images
            .Where(i => i.MinEffectivePpi.HasValue && !ResolutionPolicy.IsNegligible(i))
            .OrderBy(i => i.MinEffectivePpi!.Value / Math.Max(i.IsOneBit ? OneBitWarnAtOrBelow : WarnAtOrBelow, 1.0))
            .ThenBy(i => i.PageNumber)
            .ThenBy(i => i.PageImageIndex)
            .FirstOrDefault();
}
