using System.Collections.Concurrent;

namespace VelvaZa.Core.Modules;

/// <summary>
/// Реестр встроенных модулей: флаги включения, ленивая инициализация
/// (<see cref="EnsureInitialized"/>) и снятие (Shutdown) при выключении.
/// Учёт инициализированных модулей — под локом.
/// </summary>
public sealed class ModuleRegistry
{
    private readonly List<IAppModule> _modules;
    private readonly Dictionary<string, IAppModule> _byId;
    private readonly IDictionary<string, bool> _flags;
    private readonly Action? _save;
    /// <summary>
    /// Guarded by _lock. All other fields are set once in the constructor.
    /// </summary>
    private readonly HashSet<string> _initialized = new(StringComparer.Ordinal);
    private readonly object _lock = new();

    public ModuleRegistry(
        IEnumerable<IAppModule> modules,
        IDictionary<string, bool> flags,
        Action? save = null)
    {
        _modules = modules.ToList();
        _byId = new Dictionary<string, IAppModule>(StringComparer.Ordinal);
        // Ids are compared ordinally, so "Glue" and "glue" are different modules. An exact repeat
        // throws.
        foreach (var m in _modules)
            if (!_byId.TryAdd(m.Id, m))
                throw new ArgumentException($"Duplicate module id '{m.Id}'.");
        _flags = flags;
        _save = save;
    }

    /// <summary>Реестр со встроенным каталогом модулей (<see cref="BuiltInModules"/>).</summary>
    public static ModuleRegistry CreateDefault(
        IDictionary<string, bool> flags, Action? save = null)
        => new(BuiltInModules.All(), flags, save);

    /// <summary>Модуль включён или выключен.</summary>
    public event Action<IAppModule, bool>? Changed;

    public IReadOnlyList<IAppModule> All => _modules;
    public IEnumerable<IAppModule> Core => _modules.Where(m => m.IsCore);
    public IEnumerable<IAppModule> Optional => _modules.Where(m => !m.IsCore);
    public IEnumerable<IAppModule> Enabled => _modules.Where(IsEnabled);

    public IAppModule? Find(string id) => _byId.GetValueOrDefault(id);

    public bool IsEnabled(string id) => _byId.TryGetValue(id, out var m) && IsEnabled(m);
    /// <summary>
    /// Core and non-toggleable modules are always enabled. Without a stored flag, EnabledByDefault
    /// decides.
    /// </summary>
    public bool IsEnabled(IAppModule m) => m.IsCore || !m.Toggleable
        || (_flags.TryGetValue(m.Id, out var v) ? v : m.EnabledByDefault);

    /// <summary>true после <see cref="EnsureInitialized"/> и до отключения.</summary>
    public bool IsInitialized(string id)
    {
        lock (_lock) return _initialized.Contains(id);
    }

    /// <summary>
    /// Инициализирует включённый модуль при первой необходимости (идемпотентно).
    /// </summary>
    /// <returns>true — модуль инициализирован; false — неизвестен или выключен.</returns>
    public bool EnsureInitialized(string id)
    {
        // Unknown or disabled modules are never initialized. The enabled check runs outside the
        // lock.
        if (!_byId.TryGetValue(id, out var m) || !IsEnabled(m)) return false;
        lock (_lock)
        {
            if (_initialized.Contains(id)) return true;
            // If Initialize throws, the id is not recorded, so a later call tries again.
            m.Initialize();
            _initialized.Add(id);
            return true;
        }
    }

    /// <summary>
    /// Устанавливает флаг модуля и уведомляет подписчиков. При выключении уже
    /// инициализированный модуль снимается через Shutdown.
    /// </summary>
    public bool SetEnabled(string id, bool enabled)
    {
        if (!_byId.TryGetValue(id, out var m) || m.IsCore || !m.Toggleable) return false;
        // Even with no state change, the flag is written, pinning a default into the flags.
        // Nothing is saved and Changed is not raised.
        if (IsEnabled(m) == enabled) { _flags[id] = enabled; return false; }
        _flags[id] = enabled;
        if (!enabled)
        {
            bool wasInit;
            // The id is removed under the lock, but Shutdown runs outside it. A module that was
            // never initialized gets no Shutdown.
            lock (_lock) wasInit = _initialized.Remove(id);
            if (wasInit)
            {
                try { m.Shutdown(); } catch { /* отключение не должно ронять UI */ }
            }
        }
        // The new flag is saved before subscribers see Changed.
        _save?.Invoke();
        Changed?.Invoke(m, enabled);
        return true;
    }

    public IEnumerable<(IAppModule Module, ModuleInspectorTab Tab)> InspectorTabs
        => Enabled.SelectMany(m => m.Contributions.InspectorTabs.Select(t => (m, t)));

    public IEnumerable<(IAppModule Module, ModuleMenuItem Item)> MenuItems
        => Enabled.SelectMany(m => m.Contributions.MenuItems.Select(i => (m, i)));

    public IEnumerable<(IAppModule Module, ModuleCliCommand Command)> CliCommands
        => Enabled.SelectMany(m => m.Contributions.CliCommands.Select(c => (m, c)));

    /// <summary>Снимок флагов всех опциональных модулей — для записи в настройки.</summary>
    public Dictionary<string, bool> Snapshot()
        => Optional.ToDictionary(m => m.Id, IsEnabled);
}
