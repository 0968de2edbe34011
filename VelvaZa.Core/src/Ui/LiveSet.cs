namespace VelvaZa.Core.Ui;
using System;
using System.Collections.Generic;

/// LRU of open documents by surface identity; stickered versions ride inside the value
/// because one identity holds exactly one version.
public sealed class LiveSet<T>
{
    readonly LinkedList<T> _order;
    readonly IEqualityComparer<T> _cmp;
    public LiveSet(int capacity, IEqualityComparer<T>? comparer = null)
    { _order = new(); _cmp = comparer ?? EqualityComparer<T>.Default; Capacity = Math.Max(1, capacity); }
    public int Capacity { get; }
    public IReadOnlyCollection<T> Items => _order;
    /// Most-recent-first; trailing keys past capacity are the ones to release.
    public IReadOnlyList<T> Touch(T key)
    {
        // Removing first makes a re-touched key move to the front instead of appearing twice.
        Remove(key);
        _order.AddFirst(key);
        var evicted = new List<T>();
        // Evicted keys come back least-recent first.
        while (_order.Count > Capacity) { evicted.Add(_order.Last!.Value); _order.RemoveLast(); }
        return evicted;
    }
    public bool Remove(T key)
    {
        for (var n = _order.First; n != null; n = n.Next)
            if (_cmp.Equals(n.Value, key)) { _order.Remove(n); return true; }
        return false;
    }
    public bool Contains(T key) => System.Linq.Enumerable.Any(_order, k => _cmp.Equals(k, key));
}
