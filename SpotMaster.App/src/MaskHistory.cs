namespace SpotMaster.App;

/// <summary>
/// Timeline of page mask edits. Use <see cref="Apply"/> to add a
/// state, then <see cref="Undo"/> / <see cref="Redo"/> / <see cref="GoTo"/> to
/// move between the listed states. Applying after an undo branches the
/// timeline by dropping states after the current one.
/// </summary>
internal sealed class MaskHistory
{
    private readonly List<Step> _steps;

    /// <summary>
    /// The first step is never removed, so Value always has a step.
    /// </summary>
    public MaskHistory(PageMask initial) =>
        _steps = [new Step(initial, "Начальное состояние")];

    internal int Position { get; private set; }
    internal IReadOnlyList<Step> Steps => _steps;
    internal PageMask Value => _steps[Position].State;
    internal bool CanUndo => Position > 0;
    internal bool CanRedo => Position + 1 < _steps.Count;

    internal sealed record Step(PageMask State, string Label);

    internal void Apply(PageMask state, string label = "Правка маски")
    {
        // Applying the current state again adds no step and keeps the redo states.
        if (state == Value) return;
        // With 5 steps at position 2, this drops the 2 steps at 3 and 4.
        if (CanRedo) _steps.RemoveRange(Position + 1, _steps.Count - Position - 1);
        _steps.Add(new Step(state, label));
        Position++;
    }

    internal void GoTo(int position)
    {
        // The unsigned cast also rejects negatives, because -1 becomes a huge value.
        if ((uint)position >= (uint)_steps.Count)
            throw new ArgumentOutOfRangeException(nameof(position));
        Position = position;
    }

    internal void Undo()
    {
        if (CanUndo) Position--;
    }

    internal void Redo()
    {
        if (CanRedo) Position++;
    }
}
