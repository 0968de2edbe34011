namespace VelvaZa.Core.Plugins;

using VelvaZa.Core.Analysis;

/// <summary>The UI half of an analyzer: shows one analysis result.</summary>
public interface IPanel
{
    void SetResult(AnalysisResult result);
}

/// <summary>
/// <see cref="IPanel"/> with a typed result: the UI half of an analyzer’s result.
/// A result of another type arrives as <c>null</c>.
/// </summary>
public interface IPanel<TResult> : IPanel
    where TResult : AnalysisResult
{
    /// <summary>The analysis result the panel renders.</summary>
    void SetResult(TResult result);

    /// <summary>
    /// A result of another type arrives as null; the ! only silences the nullable warning.
    /// </summary>
    void IPanel.SetResult(AnalysisResult result) => SetResult((result as TResult)!);
}
