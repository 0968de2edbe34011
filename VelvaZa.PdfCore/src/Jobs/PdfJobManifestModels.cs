using VelvaZa.PdfCore.Editing;

namespace VelvaZa.PdfCore.Jobs;

/// <summary>Файл исправленного результата вместе с квитанцией правки.</summary>
public sealed record PdfEditedDocument(string File, PdfEditReceipt Receipt);

/// <summary>Результат задания: итог, результаты страниц и необязательный исправленный документ.</summary>
public sealed record PdfJobManifest(string JobId,
    PdfJobSummary Summary,
    IReadOnlyList<PdfPageResult> Pages,
    PdfEditedDocument? Edit = null);

/// <summary>Снимок состояния задания: метаданные, PID воркера, прогресс, итог и ошибка.</summary>
public sealed record PdfJobSnapshot(
    string JobId,
    PdfJobState State,
    long Version,
    DateTimeOffset CreatedAt,
    DateTimeOffset UpdatedAt,
    DateTimeOffset? StartedAt,
    DateTimeOffset? FinishedAt,
    PdfAnalysisProgress Progress,
    PdfJobSummary? Summary = null,
    PdfJobError? Error = null,
    int? WorkerPid = null,
    bool WorkerAlive = false,
    DateTimeOffset? ObservedAt = null,
    double ElapsedSeconds = 0,
    string Operation = "vectors")
{
    /// <summary>Задание завершено и больше не изменится.</summary>
    public bool IsTerminal => State is PdfJobState.Completed or
        PdfJobState.Failed or PdfJobState.Cancelled or PdfJobState.Interrupted;
}
