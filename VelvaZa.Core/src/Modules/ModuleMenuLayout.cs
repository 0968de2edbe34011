/*
 * Builds the ordered module menu from a ModuleRegistry: switches for optional toggleable modules,
 * a separator with open entries for each optional module's menu items, then a core separator and
 * the core list entry. Visible and Checked are read from the registry once per call, so the list
 * must be rebuilt after a module changes state.
 */
namespace VelvaZa.Core.Modules;

/// <summary>Пункт меню модулей: переключатель, разделитель, открытие вкладки/окна или список ядра.</summary>
public sealed record ModuleMenuEntry(
    string Key,
    ModuleMenuEntryKind Kind,
    string Text,
    string? ModuleId,
    string? OpensTabId,
    bool Visible,
    bool Checked,
    string? OpensWindowId = null);

public static class ModuleMenuLayout
{
    public static IReadOnlyList<ModuleMenuEntry> Entries(ModuleRegistry r)
    {
        var list = new List<ModuleMenuEntry>();

        // (1) Переключатели опциональных модулей.
        foreach (var m in r.Optional)
        {
            // Non-toggleable optional modules get no switch, since IsEnabled always reports them
            // enabled.
            if (!m.Toggleable) continue;
            list.Add(new ModuleMenuEntry(
                "toggle:" + m.Id, ModuleMenuEntryKind.Toggle, m.Name, m.Id, null,
                Visible: true, Checked: r.IsEnabled(m)));
        }

        // (2) Пункты открытия окон/вкладок модулей — видимы только у включённых модулей;
        // разделитель виден, если есть хотя бы один такой пункт.
        var contribs = r.Optional
            .SelectMany(m => m.Contributions.MenuItems.Select(i => (m, i))).ToList();
        // Open entries of disabled modules are still added, only hidden. So with one item from a
        // disabled module the separator and that entry are both hidden.
        var anyEnabledWithContrib = contribs.Any(o => r.IsEnabled(o.m));
        list.Add(new ModuleMenuEntry("sep:open", ModuleMenuEntryKind.Separator, "",
            ModuleId: null, OpensTabId: null,
            Visible: anyEnabledWithContrib, Checked: false));

        foreach (var (mod, item) in contribs)
        {
            list.Add(new ModuleMenuEntry(
                "open:" + mod.Id + ":" + item.Id, ModuleMenuEntryKind.Open,
                item.Text, mod.Id, item.OpensTabId,
                Visible: r.IsEnabled(mod), Checked: false,
                OpensWindowId: item.OpensWindowId));
        }

        // Ядро последним.
        list.Add(new ModuleMenuEntry("sep:core", ModuleMenuEntryKind.Separator, "",
            ModuleId: null, OpensTabId: null,
            Visible: true, Checked: false));
        // Core separator and core list entry are always visible, whatever the module flags.
        list.Add(new ModuleMenuEntry("core", ModuleMenuEntryKind.CoreList,
            Localization.Texts.Common.ModuleMenuLayout_Entries,
            null, null, Visible: true, Checked: false));
        return list;
    }
}
