namespace VelvaZa.Core.Metadata;

/// <summary>Одно поле и его представления в Info и XMP.</summary>
public sealed class MetadataField
{
    /// <summary>
    /// Field looks up this key by exact, case-sensitive comparison and returns the first row if a
    /// key repeats.
    /// </summary>
    public string Key { get; init; } = "";
    public string LabelRu { get; init; } = "";
    public string LabelEn { get; init; } = "";
    /// <summary>Значение в словаре Info; null — поля нет.</summary>
    public string? Info { get; init; }
    /// <summary>Значение в XMP; null — поля нет в XMP (для дат и списков — свёрнутое представление).</summary>
    public string? Xmp { get; init; }
    /// <summary>Как пишется в таблицу и в сравнение: то же значение, отрендеренное по правилам.</summary>
    public string? Value { get; init; }
    /// <summary>Где показано: "Info", "XMP" или "Info/XMP".</summary>
    public string? Source { get; init; }
    /// <summary>Info и XMP есть, но значения разные — пользователь видит одно в Acrobat, другое в средствах с XMP.</summary>
    public bool Mismatch { get; init; }
    /// <summary>Человекочитаемое отображение.</summary>
    public string? DisplayRu { get; init; }
}

/// <summary>Полный разбор метаданных. NotesRu и NotesEn — готовые строки на русском и английском: одни и те же решения.</summary>
public sealed class DocumentMetadata
{
    public string? PdfVersion { get; init; }            // эффективная версия: max(заголовок, каталог)
    public string? HeaderVersion { get; init; }
    public string? CatalogVersion { get; init; }
    public string? Producer { get; init; }
    public string? Creator { get; init; }
    public string? Title { get; init; }
    public DateTimeOffset? Created { get; init; }
    public DateTimeOffset? Modified { get; init; }
    public string? Trapped { get; init; }               // Точное значение Trapped: True, False, Unknown.
    /// <summary>Точный XMP pdfxid:GTS_PDFXVersion, например PDF/X-3:2002.</summary>
    public string? PdfX { get; init; }
    public string? PdfA { get; init; }
    public bool HasInfo { get; init; }
    public bool HasXmp { get; init; }
    /// <summary>Почему XMP не разобран — иначе пустые поля выглядят как «ничего не было».</summary>
    public string? XmpError { get; init; }
    public bool HasPdfXOutputIntent { get; init; }
    public bool Encrypted { get; init; }
    public List<string> NotesRu { get; init; } = new();
    public List<string> NotesEn { get; init; } = new();
    /// <summary>Строки таблицы: Info, XMP, значение и расхождения.</summary>
    public List<MetadataField> Fields { get; init; } = new();

    /// <summary>
    /// False when Fields is empty, so a document without parsed fields never reports a mismatch.
    /// </summary>
    public bool HasMismatch => Fields.Any(f => f.Mismatch);

    /// <summary>Поле по ключу; null — такого поля нет.</summary>
    public MetadataField? Field(string key) => Fields.FirstOrDefault(f => f.Key == key);
}

/// <summary>Значения для записи в Info — для установки пресетов метаданных.</summary>
public sealed class InfoValues
{
    public string? Producer { get; init; }
    public string? Creator { get; init; }
    public string? Title { get; init; }
    public string? CreationDate { get; init; }
    public string? ModDate { get; init; }
    public string? Trapped { get; init; }
    public string? GtsPdfxVersion { get; init; }
    public string? GtsPdfxConformance { get; init; }
}
