using System.Collections.Generic;

namespace VelvaZa.Core.Model;

/// <summary>
/// Сведения об overprint (наложении цветов) в ExtGState.
///
/// Overprint критичен в полиграфии:
/// - overprint=true — краска накладывается поверх предыдущей (обычно для чёрного текста)
/// - overprint=false — предыдущая краска выбивается
///
/// Ошибки в overprint приводят к:
/// - Неправильному цвету при печати
/// - Проблемам с прозрачностью
/// </summary>
public sealed class OverprintInfo
{
    /// <summary>
    /// Overprint для штриховой обводки (OP).
    /// </summary>
    public bool? OverprintStroke { get; init; }

    /// <summary>
    /// Overprint для заливки (op).
    /// </summary>
    public bool? OverprintFill { get; init; }

    /// <summary>
    /// Overprint mode (OPM): 0 = все компоненты, 1 = только ненулевые.
    /// </summary>
    public int? OverprintMode { get; init; }

    /// <summary>
    /// Имя ExtGState для контекста.
    /// </summary>
    public string? StateName { get; init; }

    /// <summary>Номер страницы конкретного экземпляра OverprintInfo.</summary>
    public int PageNumber { get; init; }

    /// <summary>
    /// Включён ли overprint для обводки или заливки.
    /// </summary>
    public bool IsOverprintEnabled => (OverprintStroke ?? false) || (OverprintFill ?? false);

    /// <summary>
    /// Only flags set to true are listed, plus OPM when present. For example, OP true with OPM 1
    /// gives "OP=true, OPM=1". False and null flags are omitted, so an all-off state gives an empty
    /// string.
    /// </summary>
    public override string ToString()
    {
        var parts = new List<string>();
        if (OverprintStroke == true) parts.Add("OP=true");
        if (OverprintFill == true) parts.Add("op=true");
        if (OverprintMode != null) parts.Add($"OPM={OverprintMode}");
        return string.Join(", ", parts);
    }
}
