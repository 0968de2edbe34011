using VelvaZa.Core.Model;
using Texts = VelvaZa.Localization.Texts.Common;

namespace VelvaZa.Core.Ui;

/// <summary>Логика рабочих мест, вынесенная из окна так, чтобы её можно было
/// проверять без WPF: какие вкладки есть, дополнительная ли это программа,
/// и что делать с пользовательскими установками, которых больше нет.</summary>
public static class Workspaces
{
    /// <summary>Все дополнительные программы живут на одной панели вкладок:
    /// единица — <c>module:&lt;Id&gt;</c>, id совпадает с id модуля.</summary>
    public const string ModulePrefix = "module:";
    public const string ImposerModule  = "imposer";
    public const string StickersModule = "stickers";
    public const string NumberingModule = "numbering";

    public static string Title(Workspace w) => w switch
    {
        Workspace.Impose    => Texts.MainWindow_AutomationPropertiesName_3,
        Workspace.Stickers  => Texts.MainWindow_AutomationPropertiesName_4,
        Workspace.Numbering => Texts.MainWindow_AutomationPropertiesName_5,
        _                   => Texts.MainWindow_RefreshDiagnostics
    };

    /// <summary>
    /// A null or unknown mode maps to Document. ModeOf gives null for Document, so the exact
    /// document mode lives only in DocWorkspaceMemory.
    /// </summary>
    public static Workspace Of(string? mode) => mode switch
    {
        "module:imposer"  => Workspace.Impose,
        "module:stickers" => Workspace.Stickers,
        "module:numbering" => Workspace.Numbering,
        _                => Workspace.Document
    };

    public static string? ModeOf(Workspace w) => w switch
    {
        Workspace.Impose    => "module:imposer",
        Workspace.Stickers  => "module:stickers",
        Workspace.Numbering => "module:numbering",
        _                   => null
    };

    /// <summary>Какие вкладки сейчас показывать. Документ — всегда: без
    /// него программа не имеет смысла. Импозер и стикер-машина — дополнительные
    /// программы со своими выключателями: обычный показ страниц
    /// пользователю без них не нужен, поэтому чужие интерфейсы
    /// прячутся, а не сереют.</summary>
    public static IReadOnlyList<Workspace> Visible(bool imposerEnabled, bool stickersEnabled, bool numberingEnabled = false)
    {
        // Document is always first. Tabs appear in the order they are added here.
        var list = new List<Workspace> { Workspace.Document };
        if (imposerEnabled) list.Add(Workspace.Impose);
        if (stickersEnabled) list.Add(Workspace.Stickers);
        if (numberingEnabled) list.Add(Workspace.Numbering);
        return list;
    }

    /// <summary>Куда запасть, если режим выключили, пока вкладка была открыта.
    /// Запасной вариант — документ, но тот отдаётся через память: последний
    /// режим документа, а без памяти — <c>info</c>.</summary>
    public static string FallbackMode(string? mode, DocWorkspaceMemory memory, bool imposerEnabled, bool stickersEnabled, bool numberingEnabled = false)
    {
        var off = Of(mode) switch
        {
            Workspace.Impose    => !imposerEnabled,
            Workspace.Stickers  => !stickersEnabled,
            Workspace.Numbering => !numberingEnabled,
            _                   => false
        };
        // Only module modes are checked against their switches; a document mode is returned as
        // given. A null memory falls back to "info".
        return off ? memory?.DocumentMode ?? "info" : mode!;
    }

    /// <summary>Подпись размера, который ляжет на полотно: размер первой
    /// страницы в мм (с учётом её обрезки). Если страницы документа разного
    /// размера, к подписи добавляется пометка.</summary>
    public static string PlacementLabel(IReadOnlyList<PageGeometry> pages)
    {
        if (pages.Count == 0) return Texts.Workspaces_PlacementLabel;
        var (w, h) = PageSize(pages[0]);
        bool unique = pages.Skip(1).Any(p =>
        {
            var (pw, ph) = PageSize(p);
            // Sizes within 0.5 mm count as the same, so tiny rounding differences between pages
            // add no mixed-size note. For example, 210.0 and 210.4 match, but 210.0 and 210.6 do
            // not.
            return Math.Abs(pw - w) > 0.5 || Math.Abs(ph - h) > 0.5;
        });
        var label = Texts.Workspaces_PlacementLabel_2(Mm(w), Mm(h));
        return unique ? label + Texts.Workspaces_PlacementLabel_3 : label;
    }

    /// <summary>
    /// Values within 0.05 of a whole number print as an integer, so 209.97 becomes "210". Other
    /// values keep one decimal with a Russian comma, so 148.4 becomes "148,4".
    /// </summary>
    private static string Mm(double v) =>
        Math.Abs(v - Math.Round(v)) < 0.05
            ? Math.Round(v).ToString("0", System.Globalization.CultureInfo.InvariantCulture)
            : v.ToString("0.#", System.Globalization.CultureInfo.GetCultureInfo("ru-RU"));

    internal static (double W, double H) PageSize(PageGeometry p) =>
        p.Crop.Rect is RectMm r ? (r.Width, r.Height) : (p.WidthMm, p.HeightMm);
}

/// <summary>Что каждое рабочее место запомнило о себе в текущем документе.</summary>
public sealed class DocWorkspaceMemory
{
    /// <summary>Что выставлялось последним из любого места.</summary>
    public Workspace Current { get; private set; } = Workspace.Document;
    public string DocumentMode { get; private set; } = "info";

    public void Remember(string mode)
    {
        Current = Workspaces.Of(mode);
        // Only document modes are stored here, so coming back from a module tab restores the last
        // document mode and not the module.
        if (Current == Workspace.Document) DocumentMode = mode;
    }

    public string ModeFor(Workspace w) => Workspaces.ModeOf(w) ?? DocumentMode;

    /// <summary>К чему вернуться, едва пользователь ушёл с текущей
    /// вкладки и обратно: к тому же режиму, как было. Выключенная программа
    /// ломала бы такой возврат, и вместо неё — в документ.</summary>
    public string RestoreMode(bool imposerEnabled, bool stickersEnabled, bool numberingEnabled = false)
    {
        // If the current workspace's module is switched off, this returns the remembered document
        // mode instead.
        var live = Current switch { Workspace.Impose => imposerEnabled
            , Workspace.Stickers => stickersEnabled, Workspace.Numbering => numberingEnabled, _ => true };
        return ModeFor(live ? Current : Workspace.Document);
    }
}
