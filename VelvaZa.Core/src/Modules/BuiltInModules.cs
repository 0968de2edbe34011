namespace VelvaZa.Core.Modules;

using static VelvaZa.Localization.Texts;

/// <summary>
/// The eleven built-in modules of the 5.1.0 line, declared by the SAME type
/// external DLLs use — so builtin and loaded modules go through one path.
/// Five are core modules, three are real modules (stickers, glue, flatten) and
/// three are minimal STUBS: identity plus a placeholder tab, a menu entry and a
/// CLI command that only reports the module is not implemented yet.
/// </summary>
public static class BuiltInModules
{
    /// <summary>The PDF viewer module.</summary>
    public const string Viewer = "viewer";

    /// <summary>Colour separations.</summary>
    public const string Separations = "separations";

    /// <summary>Densitometry.</summary>
    public const string Densitometer = "densitometer";

    /// <summary>Deep document/structure info (“глубокая информация о PDF”).</summary>
    public const string Info = "info";

    /// <summary>Color — ink classification and the tool's final color decision.</summary>
    public const string Color = "color";

    /// <summary>Imposition / n-up.</summary>
    public const string Imposer = "imposer";

    /// <summary>Preflight.</summary>
    public const string Preflight = "preflight";

    /// <summary>Automation / production pipeline.</summary>
    public const string Automation = "automation";

    /// <summary>Stickers — a ready standalone utility shipped inside the module system.</summary>
    public const string Stickers = "stickers";

    /// <summary>Glue — a ready standalone utility shipped inside the module system.</summary>
    public const string Glue = "glue";

    /// <summary>Shatter hidden content to paths and rasters (flatten).</summary>
    public const string Flatten = "flatten";

    /// <summary>All eleven built-ins in their fixed order.</summary>
    public static IReadOnlyList<IAppModule> All() =>
    [
        new CoreModule(Viewer, Common.BuiltInModules_All, Common.BuiltInModules_All_2),
        new CoreModule(Separations, Common.MainWindow_RefreshDiagnostics_4, Common.BuiltInModules_All_3),
        new CoreModule(Densitometer, Common.MainWindow_AutomationPropertiesName_16, Common.BuiltInModules_All_4),
        new CoreModule(Info, Common.MainWindow_Text_17, Common.BuiltInModules_All_5),
        new CoreModule(Color, Common.MainWindow_Text_18, Common.BuiltInModules_All_6),
        new StubModule(Imposer, Common.BuiltInModules_All_7, Common.BuiltInModules_All_8, Common.BuiltInModules_All_7),
        new StubModule(Preflight, Common.BuiltInModules_All_9, Common.BuiltInModules_All_10, Common.BuiltInModules_All_11),
        new StickersModule(),
        new GlueModule(),
        new FlattenModule(),
        new StubModule(Automation, Common.BuiltInModules_All_12, Common.BuiltInModules_All_13, Common.BuiltInModules_All_12),
    ];

    /// <summary>The pinned version of the 5.1.0 line's builtins.</summary>
    private static readonly Version V1 = new(1, 0);

    /// <summary>Stub modules are pre-implementation: 0.1.</summary>
    private static readonly Version V0 = new(0, 1);

    /// <summary>A built-in core (unmanageable) module: usual interface, no tab. The five 5.1.0-line families.</summary>
    private sealed class CoreModule(string id, string name, string description) : IAppModule
    {
        /// <inheritdoc />
        public string Id => id;
        /// <inheritdoc />
        public string Name => name;
        /// <inheritdoc />
        public string Description => description;
        /// <inheritdoc />
        public Version Version => V1;
        /// <inheritdoc />
        public bool IsCore => true;
        /// <inheritdoc />
        public ModuleContributions Contributions => ModuleContributions.None;
    }

    /// <summary>
    /// Stickers — a self-contained UI plugin with its own inspector tab,
    /// a Modules-menu entry and a CLI command.
    /// </summary>
    private sealed class StickersModule : IAppModule
    {
        /// <summary>
        /// Built on the first read of Contributions and then reused, so every later read returns
        /// the same instance.
        /// </summary>
        private ModuleContributions? _contrib;

        /// <summary>
        /// The one id serves as the module id, the inspector tab id, the menu item's target tab and
        /// the CLI command name, so these stay in step.
        /// </summary>
        public string Id => Stickers;
        public string Name => Common.MainWindow_AutomationPropertiesName_4;
        public string Description => Common.StickersModule_Description;
        public Version Version => V0;
        /// <summary>
        /// Not core and not toggleable, and enabled by default.
        /// </summary>
        public bool IsCore => false;
        public bool Toggleable => false;
        public bool EnabledByDefault => true;
        /// <summary>
        /// The tab has no placeholder text, so the host supplies the view. The menu item's third
        /// positional argument is OpensTabId, so it switches to this module's tab. The CLI command
        /// ignores its arguments, writes a fixed line and returns 0.
        /// </summary>
        public ModuleContributions Contributions => _contrib ??= new ModuleContributions(
            [new ModuleInspectorTab(Stickers, Common.MainWindow_AutomationPropertiesName_4)],
            [new ModuleMenuItem("stickers.open", Common.StickersModule_Contributions, Stickers)],
            [new ModuleCliCommand(Stickers, Common.StickersModule_Contributions_2,
                (_, o) => { o.WriteLine(Common.StickersModule_Contributions_3); return 0; })]);

        public void Initialize()
        {
            // The tab host supplies the view; nothing to wire until the tab is
            // opened.
        }
    }

    /// <summary>
    /// Glue — opens its own window; its CLI command forwards to
    /// <c>PdfGlueEntry</c>, or prints the usage when no runner is set.
    /// </summary>
    private sealed class GlueModule : IAppModule
    {
        /// <summary>
        /// Cached on first read, like the other modules, so the host always sees one instance.
        /// </summary>
        private ModuleContributions? _contrib;

        public string Id => Glue;
        public string Name => Common.GlueModule_Name;
        public string Description => Common.GlueModule_Description;
        public Version Version => V0;
        public bool IsCore => false;
        public bool Toggleable => false;
        public bool EnabledByDefault => true;
        /// <summary>
        /// There is no inspector tab, and the menu opens the module's own window. In the CLI
        /// command, when PdfGlueEntry.Run is unset, ?. yields null and ?? falls back to Usage, so
        /// the exit code then comes from Usage.
        /// </summary>
        public ModuleContributions Contributions => _contrib ??= new ModuleContributions(
            [],
            [new ModuleMenuItem("glue.open", Common.GlueModule_Open, OpensWindowId: Glue)],
            [new ModuleCliCommand(Glue, Common.GlueModule_Cli,
                (args, output) => PdfGlueEntry.Run?.Invoke(args, output) ?? PdfGlueEntry.Usage(output))]);

        public void Initialize()
        {
            // Glue opens its own window; nothing to wire at startup.
        }
    }

    /// <summary>
    /// Shatter — turns hidden content into real paths (or a raster under it).
    /// Opens its own window.
    /// </summary>
    private sealed class FlattenModule : IAppModule
    {
        /// <summary>
        /// Cached on first read; later reads return the same instance.
        /// </summary>
        private ModuleContributions? _contrib;

        public string Id => Flatten;
        public string Name => Common.FlattenModule_Name;
        public string Description => Common.FlattenModule_Description;
        public Version Version => V0;
        public bool IsCore => false;
        public bool Toggleable => false;
        public bool EnabledByDefault => true;
        /// <summary>
        /// There is no tab and no CLI command. The only contribution is a menu item that opens the
        /// module's own window, keyed by the module id.
        /// </summary>
        public ModuleContributions Contributions => _contrib ??= new ModuleContributions(
            [],
            [new ModuleMenuItem("flatten.open", Common.FlattenModule_Open, OpensWindowId: Flatten)],
            []);

        public void Initialize()
        {
            // Shatter opens its own window; nothing to wire at startup.
        }
    }

    /// <summary>Temporary scaffolding stub: identity + a placeholder tab. Real modules replace these.</summary>
    internal sealed class StubModule(
        string id,
        string name,
        string description,
        string tabTitle) : IAppModule
    {
        /// <summary>
        /// Filled on the first read of Contributions. Building it reads description[0] and
        /// description[1..], so an empty description throws at that read, not at construction. For
        /// example, "Abc" yields 'a' and "bc".
        /// </summary>
        private ModuleContributions? _contrib;

        /// <summary>How many times <see cref="Initialize"/> ran (test/audit visibility).</summary>
        public int InitializeCount { get; private set; }
        /// <inheritdoc />
        public string Id => id;
        /// <inheritdoc />
        public string Name => name;
        /// <inheritdoc />
        public string Description => description;
        /// <inheritdoc />
        public Version Version => V0;
        /// <inheritdoc />
        public bool IsCore => false;
        /// <inheritdoc />
        public bool Toggleable => false;
        /// <inheritdoc />
        public bool EnabledByDefault => true;

        /// <inheritdoc />
        public ModuleContributions Contributions => _contrib ??= new ModuleContributions(
            [new ModuleInspectorTab(id, tabTitle,
                Common.StubModule_Contributions(name, char.ToLower(description[0]), description[1..]))],
            [new ModuleMenuItem(id + ".open", Common.StubModule_Contributions_2(name), OpensTabId: id)],
            [new ModuleCliCommand(id, Common.StubModule_Contributions_3(name),
                (_, o) => { o.WriteLine(Common.StubModule_Contributions_4(name)); return 0; })]);

        /// <inheritdoc />
        public void Initialize() => InitializeCount++;
    }
}
