using System.Collections.Generic;

namespace VelvaZa.Core.Model;

/// <summary>
/// Слой PDF Optional Content: видимость по умолчанию, радиогруппа, блокировка
/// пользовательского переключения, печать и участие в представлениях.
/// </summary>
public sealed class LayerInfo
{
    /// <summary>
    /// Id and Name default to an empty string, never null.
    /// </summary>
    public string Id { get; init; } = "";
    public string Name { get; init; } = "";

    /// <summary>/Intent слоя.</summary>
    public List<string> Intent { get; init; } = new();
    /// <summary>Будет ли слой виден при открытии PDF с настройками по умолчанию.</summary>
    public bool? DefaultOn { get; init; }
    /// <summary>Печатается ли слой; null — не определено.</summary>
    public bool? Prints { get; init; }
    /// <summary>Будет ли слой напечатан из программы просмотра; null — не определено.</summary>
    public bool? ViewerPrints { get; init; }
    /// <summary>Будет ли слой показан в программе просмотра; null — не определено.</summary>
    public bool? ViewerShows { get; init; }
    /// <summary>Слой заблокирован: пользователь не может переключить его видимость.</summary>
    public bool Locked { get; init; }
    /// <summary>Номер радиогруппы слоя или null.</summary>
    public int? RadioGroup { get; init; }

    /// <summary>PrintState задан явно.</summary>
    public bool PrintStateStated { get; init; }

    /// <summary>Состояние печати слоя или null.</summary>
    public string? PrintState { get; init; }

    /// <summary>/Subtype печати слоя или null.</summary>
    public string? PrintSubtype { get; init; }

    /// <summary>Признак альтернативного слоя.</summary>
    public bool IsAlternative { get; init; }

    /// <summary>/AutoState-события, которыми управляется слой: "View", "Print", "Export".</summary>
    public List<string> AutoStateEvents { get; init; } = new();

    /// <summary>Именованные представления, в которых слой включён.</summary>
    public List<string> OnInViews { get; init; } = new();
}

/// <summary>
/// Сводка Optional Content документа: представления, радиогруппы,
/// заблокированные слои, автосостояния и условия видимости/печати.
/// </summary>
public sealed class LayerSummary
{
    public List<LayerViewInfo> Views { get; init; } = new();
    /// <summary>
    /// Each inner list is one radio group.
    /// </summary>
    public List<List<string>> RadioGroups { get; init; } = new();
    public List<string> Locked { get; init; } = new();
    public bool AnyPrintStateStated { get; init; }
    public List<LayerAutoStateInfo> AutoStates { get; init; } = new();
    public List<LayerConditionInfo> Conditions { get; init; } = new();
    public List<LayerConditionInfo> InventoryConditions { get; init; } = new();
    /// <summary>Машиночитаемая (англ.) причина неполного инвентаря слоёв или null, когда он полный.</summary>
    public string? InventoryIncomplete { get; init; }
}

/// <summary>
/// A named view: On and Off lists plus an optional BaseState.
/// </summary>
public sealed class LayerViewInfo
{
    public string Name { get; init; } = "";
    public List<string> On { get; init; } = new();
    public List<string> Off { get; init; } = new();
    /// <summary>Базовое состояние видимости (BaseState).</summary>
    public string? BaseState { get; init; }
    public List<string> TurnsOn { get; init; } = new();
    public List<string> TurnsOff { get; init; } = new();
}

/// <summary>AutoState-группа каталога: событие и слои, которыми группа управляет.</summary>
public sealed class LayerAutoStateInfo
{
    /// <summary>
    /// Event is null when the group declares no event.
    /// </summary>
    public string? Event { get; init; }
    public List<string> Layers { get; init; } = new();
    public List<string> Categories { get; init; } = new();
}

/// <summary>
/// Условие видимости/печати слоёв: выражение, страницы, зависимости и
/// вычисленные состояния.
/// </summary>
public sealed class LayerConditionInfo
{
    public string Id { get; init; } = "";

    /// <summary>Группы, к которым относится условие.</summary>
    public List<string> Groups { get; init; } = new();
    /// <summary>Страницы (0-based), на которых используется условие.</summary>
    public List<int> Pages { get; init; } = new();
    /// <summary>
    /// This is computed on every read, so it follows later changes to the mutable Pages list.
    /// </summary>
    public bool OutsidePages => Pages.Count == 0;

    /// <summary>Текст логического выражения условия; пустой — условия нет.</summary>
    public string Expression { get; init; } = "";
    /// <summary>То же выражение с русскими названиями операторов.</summary>
    public string ExpressionRu { get; init; } = "";

    /// <summary>
    /// This flag is stored separately and is not derived from Expression, so the two can disagree.
    /// </summary>
    public bool HasVisibilityExpression { get; init; }
    /// <summary>Идентификаторы, от которых зависит выражение.</summary>
    public List<string> DependsOn { get; init; } = new();
    /// <summary>
    /// Like the layer flags, these are nullable. Consumers must treat null separately from false.
    /// </summary>
    public bool? Shown { get; init; }
    public bool? Prints { get; init; }
    public string? Policy { get; init; }
}

/// <summary>
/// Сведения о слоях, в которых используется именованный элемент.
/// </summary>
public sealed class SpotLayerInfo
{
    /// <summary>
    /// Name defaults to an empty string, never null.
    /// </summary>
    public string Name { get; init; } = "";

    /// <summary>Используется ли только в непечатаемых слоях; null — не определено.</summary>
    public bool? OnlyInNonPrintingLayers { get; init; }

    /// <summary>
    /// Empty when no layers were recorded.
    /// </summary>
    public List<string> Layers { get; init; } = new();
}
