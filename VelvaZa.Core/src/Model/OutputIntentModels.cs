using System.Collections.Generic;
using System.Linq;

namespace VelvaZa.Core.Model;

/// <summary>Запись /OutputIntents каталога (PDF 32000-1 §14.11.5) — декларация условия вывода.</summary>
public sealed class OutputIntentInfo
{
    /// <summary>
    /// Subtype is the ToString fallback when every other part is empty. Because it defaults to an
    /// empty string, ToString can return an empty string.
    /// </summary>
    public string Subtype { get; init; } = "";
    public string? OutputConditionIdentifier { get; init; }

    /// <summary>Человекочитаемое описание условия вывода, если есть.</summary>
    public string? OutputCondition { get; init; }
    public string? Info { get; init; }
    public string? RegistryName { get; init; }
    /// <summary>
    /// This is independent of the profile fields. A profile can be embedded while
    /// ProfileDescription, ProfileColorSpace and ProfileVersion stay null because parsing failed.
    /// </summary>
    public bool HasEmbeddedProfile { get; init; }

    /// <summary>Описание встроенного ICC-профиля (tag 'desc'); null если профиль не разобран.</summary>
    public string? ProfileDescription { get; init; }

    /// <summary>Фактическое цветовое пространство ICC-профиля (CMYK, RGB, …); null если не разобран.</summary>
    public string? ProfileColorSpace { get; init; }

    /// <summary>Строка версии ICC-профиля (например «2.1.0»); null если не разобрана.</summary>
    public string? ProfileVersion { get; init; }

    /// <summary>Состояние проверки профиля.</summary>
    public string? ProfileState { get; init; }

    /// <summary>Число компонентов, декларируемое словарём.</summary>
    public int? DeclaredComponents { get; init; }

    /// <summary>Фактическое число компонентов профиля.</summary>
    public int? ProfileComponents { get; init; }

    /// <summary>Состояние чтения профиля.</summary>
    public string? ProfileReadState { get; init; }

    /// <summary>Выявленные дефекты OutputIntent, по одному на причину.</summary>
    public List<string> Problems { get; init; } = new();

    /// <summary>Краткая сводка: идентификатор условия, описание профиля и Info; если их нет — Subtype.</summary>
    public override string ToString()
        => string.Join("; ", new[]
        {
            OutputConditionIdentifier,
            string.IsNullOrEmpty(ProfileDescription) || ProfileDescription == OutputConditionIdentifier ? null : $"Profile: {ProfileDescription}",
            string.IsNullOrEmpty(Info) || Info == OutputConditionIdentifier ? null : $"Info: {Info}",
        }.Where(static part => !string.IsNullOrEmpty(part))) is { Length: > 0 } s ? s : Subtype;
}

/// <summary>Состояние чтения /OutputIntents — перечисление записей, словари и метаданные профилей; отдельно от пустого списка записей.</summary>
public sealed class OutputIntentsReadState
{
    /// <summary>"core" — основной разбор; иное значение — запасной путь.</summary>
    public string Source { get; init; } = "core";

    /// <summary>Состояние перечисления записей.</summary>
    public string Enumeration { get; init; } = "";

    /// <summary>Состояние разбора словарей.</summary>
    public string Dictionaries { get; init; } = "";
    /// <summary>
    /// IsComplete and AbsenceKnown look only at the state strings. Neither DictionaryReasons nor a
    /// nonzero InvalidEntries affects them.
    /// </summary>
    public List<string> DictionaryReasons { get; init; } = new();
    public int InvalidEntries { get; init; }

    /// <summary>Состояние разбора метаданных ICC-профилей.</summary>
    public string ProfileMetadata { get; init; } = "";

    /// <summary>Полная проверка завершена: отсутствие entries выводимо.</summary>
    public bool IsComplete => Source == "core" && Enumeration == "Verified" && Dictionaries == "Verified" && ProfileMetadata == "Verified";

    /// <summary>Core enumeration завершён независимо от metadata профилей.</summary>
    public bool AbsenceKnown => Source == "core" && Enumeration == "Verified";
}
