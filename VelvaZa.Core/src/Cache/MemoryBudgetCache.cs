namespace VelvaZa.Core.Cache;

/// <summary>
/// A byte-budgeted least-recently-used cache. The budgeted retained data is capped by a single memory budget
/// that covers every page-derived cache. When a new entry would overrun the
/// budget, least-recently-used entries are evicted until it fits.
///
/// Eviction defers to the owner through the change callback so that every
/// eviction is observable (e.g. surfaced in the session cache diagnostics) and
/// so that an evicted decoded image can release its owned native memory.
/// </summary>
public sealed class MemoryBudgetCache<TKey, TValue>
{
    /// <summary>
    /// One lock guards _lru, _map and every counter, so the list, the map and the byte total always
    /// change together.
    /// </summary>
    private readonly object _lock = new object();
    private readonly LinkedList<Entry> _lru = new LinkedList<Entry>();
    private readonly Dictionary<TKey, LinkedListNode<Entry>> _map;
    private readonly Func<TValue, long> _sizeOf;
    private readonly Action<TKey, TValue>? _onEvict;

    private long _budget;
    private long _bytes;
    private long _evictions;
    private long _peak;

    /// <param name="budgetBytes">Maximum total size of cached entries.</param>
    /// <param name="sizeOf">Estimates the byte size of a value.</param>
    /// <param name="onEvict">Called once per entry evicted by the budget, dropped or replaced by <see cref="Set"/>, or removed through <see cref="Remove"/>/<see cref="RemoveWhere"/>/<see cref="Clear"/>.</param>
    /// <param name="comparer">Key equality comparer.</param>
    public MemoryBudgetCache(long budgetBytes, Func<TValue, long> sizeOf, Action<TKey, TValue>? onEvict = null,
        IEqualityComparer<TKey>? comparer = null)
    {
        // A negative budget is clamped to 0. With a budget of 0, every entry of positive size is
        // dropped by Set, and only zero-size entries are cached.
        _budget = Math.Max(0, budgetBytes);
        _sizeOf = sizeOf;
        _onEvict = onEvict;
        _map = new Dictionary<TKey, LinkedListNode<Entry>>(comparer);
    }

    public long BudgetBytes
    {
        get { lock (_lock) return _budget; }
        set
        {
            List<Entry> evicted;
            lock (_lock)
            {
                _budget = Math.Max(0, value);
                // An incoming size of 0 makes the loop evict until the current total fits the new
                // budget. Shrinking from 100 to 40 with 70 bytes held drops entries from the tail
                // until 40 bytes or fewer remain.
                evicted = EvictToFitLocked(0);
            }
            // Callbacks run after the lock is released, so a slow release of native memory does
            // not block other cache users.
            Notify(evicted);
        }
    }

    public long SizeBytes { get { lock (_lock) return _bytes; } }
    public int Count { get { lock (_lock) return _map.Count; } }
    public long Evictions { get { lock (_lock) return _evictions; } }

    /// <summary>High-water mark of <see cref="SizeBytes"/> since construction.</summary>
    public long PeakBytes { get { lock (_lock) return _peak; } }

    /// <summary>Returns the value and marks it as recently used.</summary>
    public bool TryGet(TKey key, out TValue value)
    {
        lock (_lock)
        {
            if (_map.TryGetValue(key, out var node))
            {
                // Moving the node to the head makes it the most recently used. Eviction always
                // takes from the tail.
                _lru.Remove(node);
                _lru.AddFirst(node);
                value = node.Value.Value;
                return true;
            }
        }
        value = default!;
        return false;
    }

    /// <summary>Membership test that does NOT mark the entry as recently used.</summary>
    public bool ContainsKey(TKey key)
    {
        lock (_lock) return _map.ContainsKey(key);
    }

    /// <returns>
    /// <c>true</c> when the entry was cached; <c>false</c> when it was dropped
    /// because it is larger than the whole budget. A dropped entry still
    /// notifies the eviction callback (as does a previously cached value for
    /// the key that is replaced by a different value) so the caller can
    /// release any resource it owns — a caller that takes ownership of native
    /// memory and discards the cache entry would otherwise silently leak it.
    /// </returns>
    public bool Set(TKey key, TValue value)
    {
        // The value is sized before the lock is taken. A negative estimate is treated as 0.
        var size = Math.Max(0, _sizeOf(value));
        var evicted = new List<Entry>();
        bool result;
        lock (_lock)
        {
            if (_map.TryGetValue(key, out var existing))
            {
                // The old entry is removed before fitting the new one, so its bytes are not
                // counted against the budget. Re-setting the same instance is not reported,
                // because the caller still holds it.
                RemoveNodeLocked(existing);
                if (!ReferenceEquals(existing.Value.Value, value)) evicted.Add(existing.Value);
            }
            // The oversize check comes before any eviction, so a value that can never fit does not
            // flush the cache. With a budget of 100 and a size of 150, the value is dropped and
            // other entries stay.
            if (size > _budget)
            {
                result = false;
                evicted.Add(new Entry(key, value, size));
            }
            else
            {
                // With a budget of 100, 80 bytes held and 30 incoming, tail entries are evicted
                // until 70 bytes or fewer remain.
                evicted.AddRange(EvictToFitLocked(size));

                var node = _lru.AddFirst(new Entry(key, value, size));
                _map[key] = node;
                _bytes += size;
                if (_bytes > _peak) _peak = _bytes;
                result = true;
            }
        }
        Notify(evicted);
        return result;
    }

    public bool Remove(TKey key)
    {
        Entry? removed = null;
        lock (_lock)
        {
            if (_map.TryGetValue(key, out var node))
            {
                RemoveNodeLocked(node);
                removed = node.Value;
            }
        }
        if (removed != null) Notify(new List<Entry> { removed });
        return removed != null;
    }

    public int RemoveWhere(Func<TKey, bool> predicate)
    {
        List<Entry> removed;
        lock (_lock)
        {
            // The matches are copied to a list before removal, because removing nodes while
            // enumerating _lru would throw. The predicate runs under the lock.
            removed = _lru.Where(e => predicate(e.Key)).ToList();
            foreach (var e in removed)
            {
                RemoveNodeLocked(_map[e.Key]);
            }
        }
        Notify(removed);
        return removed.Count;
    }

    public void Clear() => RemoveWhere(_ => true);

    public IReadOnlyList<TKey> KeysMostRecentFirst()
    {
        lock (_lock) return _lru.Select(e => e.Key).ToList();
    }

    private List<Entry> EvictToFitLocked(long incoming)
    {
        var evicted = new List<Entry>();
        while (_lru.Last != null && _bytes + incoming > _budget)
        {
            var node = _lru.Last;
            RemoveNodeLocked(node);
            evicted.Add(node.Value);
            // Only budget-driven evictions are counted here. Replacements, drops and explicit
            // removals do not increase Evictions.
            _evictions++;
        }
        return evicted;
    }

    private void RemoveNodeLocked(LinkedListNode<Entry> node)
    {
        _lru.Remove(node);
        _map.Remove(node.Value.Key);
        _bytes -= node.Value.Size;
    }

    private void Notify(List<Entry> evicted)
    {
        if (_onEvict == null) return;
        foreach (var entry in evicted)
        {
            // Each callback is isolated, so one throwing callback does not stop the remaining
            // entries from being notified.
            try { _onEvict(entry.Key, entry.Value); } catch { /* a misbehaving callback must not poison the cache */ }
        }
    }

    /// <summary>
    /// Size is stored with the entry, so removal subtracts exactly what was added, whatever sizeOf
    /// would return now.
    /// </summary>
    private sealed record Entry(TKey Key, TValue Value, long Size);
}
