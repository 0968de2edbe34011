namespace VelvaZa.Core.Plugins;

using VelvaZa.Core.Analysis;

/// <summary>
/// A non-visual document analyzer. The app asks ``CanAnalyze``; if ``true``,
/// it calls ``AnalyzeAsync`` and hands the result to the tab with the same ``Id``.
/// </summary>
public interface IAnalyzer
{
    /// <summary>Stable tab/contribution id (“blackText”, …).</summary>
    string Id { get; }

    /// <summary>Header and tooltip in Russian.</summary>
    string NameRu { get; }

    /// <summary>English label next to the Russian one.</summary>
    string NameEn { get; }

    /// <summary>Sort order; together with the host’s built-in entries form the fixed tab order.</summary>
    int Priority { get; }

    /// <summary>
    /// Fast structural check on the file; accepts every file unless overridden.
    /// </summary>
    bool CanAnalyze(string filePath) => true;

    /// <summary>One pass over the document, no writes; cancellation is honoured.</summary>
    Task<AnalysisResult> AnalyzeAsync(string filePath, CancellationToken cancellationToken = default);
}

/// <summary><see cref="IAnalyzer"/> with a typed result.</summary>
public interface IAnalyzer<TResult> : IAnalyzer
    where TResult : AnalysisResult
{
    /// <summary>Concrete analysis result; the host observes it as a weakly typed result.</summary>
    new Task<TResult> AnalyzeAsync(string filePath, CancellationToken cancellationToken = default);

    /// <summary>
    /// Task&lt;TResult&gt; does not convert to Task&lt;AnalysisResult&gt; on its own, so this
    /// bridge awaits the typed call and returns its result as the base type. A host holding only
    /// IAnalyzer therefore runs the typed implementation, and cancellation passes straight through.
    /// </summary>
    async Task<AnalysisResult> IAnalyzer.AnalyzeAsync(string filePath, CancellationToken cancellationToken) =>
        await AnalyzeAsync(filePath, cancellationToken);
}
