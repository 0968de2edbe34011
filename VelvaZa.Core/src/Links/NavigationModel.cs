using System.Collections.Generic;
using VelvaZa.Core.Model;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Pages;

namespace VelvaZa.Core.Links;

/// <summary>A viewer location: page, offsets, zoom and fit mode.</summary>
public readonly record struct ViewPlace(int Page, double Horizontal, double Vertical, double Zoom, bool Fit = false, bool FitWidth = false);

/// <summary>
/// Bounded back/forward history (50) for GoTo navigation. Pushing a place equal to the
/// latest entry is collapsed; a new navigation clears the forward chain.
/// </summary>
public sealed class ViewerHistory
{
    /// <summary>
    /// Each history step moves one entry between the two lists, so back plus forward never exceeds
    /// this after a Push.
    /// </summary>
    public const int Limit = 50;
    private readonly List<ViewPlace> _back = [];
    private readonly List<ViewPlace> _forward = [];

    public bool CanBack => _back.Count > 0;
    public bool CanForward => _forward.Count > 0;

    public void Clear()
    {
        _back.Clear();
        _forward.Clear();
    }

    /// <summary>Record a finished navigation: collapse duplicates, cap at <see cref="Limit"/>, drop forward chain.</summary>
    public void Push(ViewPlace current)
    {
        // Re-pushing the current place still counts as a new navigation, so the forward chain is
        // dropped even though nothing is added.
        if (_back.Count > 0 && _back[^1].Equals(current))
        {
            _forward.Clear();
            return;
        }

        _back.Add(current);
        if (_back.Count > Limit)
        {
            // The oldest entry goes first; the 51st push evicts index 0.
            _back.RemoveAt(0);
        }

        _forward.Clear();
    }

    public bool TryBack(ViewPlace current, out ViewPlace place)
    {
        place = default;
        if (_back.Count == 0)
        {
            return false;
        }

        // The place being left becomes the forward target, so TryForward right after returns here.
        _forward.Add(current);
        place = _back[^1];
        _back.RemoveAt(_back.Count - 1);
        return true;
    }

    public bool TryForward(ViewPlace current, out ViewPlace place)
    {
        place = default;
        if (_forward.Count == 0)
        {
            return false;
        }

        // Not capped: the entry came from the back list earlier, so the count cannot grow past
        // what Push allowed.
        _back.Add(current);
        place = _forward[^1];
        _forward.RemoveAt(_forward.Count - 1);
        return true;
    }
}
