namespace VelvaZa.Core.Modules;

/// <summary>
/// Вклад модуля в общий UI: вкладки инспектора, пункты меню и CLI-субкоманды.
/// </summary>
public sealed record ModuleContributions(
    IReadOnlyList<ModuleInspectorTab> InspectorTabs,
    IReadOnlyList<ModuleMenuItem> MenuItems,
    IReadOnlyList<ModuleCliCommand> CliCommands)
{
    /// <summary>Пустой вклад — для модулей без вкладок, меню и команд.</summary>
    public static readonly ModuleContributions None = new(
        Array.Empty<ModuleInspectorTab>(),
        Array.Empty<ModuleMenuItem>(),
        Array.Empty<ModuleCliCommand>());
}
