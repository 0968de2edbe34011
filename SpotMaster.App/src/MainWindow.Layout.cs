/*
 * Builds the whole window view in code. BuildLayout creates the root grid's five rows and three
 * columns, then runs BuildToolbars, BuildViewport and BuildInspector. Those three methods
 * configure controls held as fields of the partial class, nest them into panels, and Place drops
 * each finished panel into its root cell. Small helpers (Row, Column, AddAll, Icon, WithHighlight,
 * Color, Geometry) cover the repeated patterns. LayerRowChanging fills recycled layer-list rows
 * from their ObjectRow and refills them when the row raises PropertyChanged. A second BuildLayout
 * call would add rows and columns again and re-parent controls that already have a parent, which
 * XAML rejects.
 */
using Microsoft.UI;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Shapes;
using Path = Microsoft.UI.Xaml.Shapes.Path;

namespace SpotMaster.App;

// The window's view, built in code beside MainWindow.Controls.cs (WinUI's XAML compiler does not run off
// Windows): it places every control MainWindow.Controls.cs declares, once, and sets the texts, ranges and
// templates the code-behind reads.
public sealed partial class MainWindow
{
    /// <summary>
    /// The row and column lists are filled before anything is placed. Row 2's star height gives the
    /// page and inspector whatever height the toolbars, bars and status line leave.
    /// </summary>
    private void BuildLayout()
    {
        // Root: toolbars in rows 0–1 and columns 0–2 (EditorSizeChanged moves them), the page and
        // inspector in row 2, the bars in row 3 and the status line in row 4.
        foreach (var height in new[] { GridLength.Auto, GridLength.Auto, new GridLength(1, GridUnitType.Star), GridLength.Auto, GridLength.Auto })
            Root.RowDefinitions.Add(new RowDefinition { Height = height });
        // The outer columns take their natural width and the middle one takes the rest, so the
        // preview toolbar stretches between the two tool strips.
        foreach (var width in new[] { GridLength.Auto, new GridLength(1, GridUnitType.Star), GridLength.Auto })
            Root.ColumnDefinitions.Add(new ColumnDefinition { Width = width });

        // The toolbars must be built before they are placed, because Place adds each one to Root
        // as it stands.
        BuildToolbars();
        // With rowSpan 2 the left and right strips may grow taller than the preview toolbar in row
        // 0 without pushing the page down past row 1.
        Place(EditorTools, 0, 0, rowSpan: 2);
        Place(PreviewToolbar, 0, 1);
        Place(WhiteTools, 0, 2, rowSpan: 2);

        // The page takes the star column and the inspector a fixed 360 px. Viewport keeps the
        // default column 0, so only InspectorScroll needs SetColumn.
        var content = new Grid();
        content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(360) });
        BuildViewport();
        content.Children.Add(Viewport);
        BuildInspector();
        Grid.SetColumn(InspectorScroll, 1);
        content.Children.Add(InspectorScroll);
        // Spanning all three columns puts the page and inspector under every toolbar.
        Place(content, 2, 0, columnSpan: 3);

        var bars = new StackPanel();
        // The error bar starts closed but can be dismissed by the user. Row 3 is Auto, so it only
        // takes the height of whichever bars are showing.
        OperationError.IsOpen = false;
        OperationError.IsClosable = true;
        bars.Children.Add(OperationError);
        ProductTourBar.Padding = new Thickness(12, 8, 12, 8);
        ProductTourBar.Visibility = Visibility.Collapsed;
        // The prompt sits in the star column and wraps, while the skip button keeps its own width
        // in the Auto column.
        var tour = new Grid { ColumnSpacing = 12 };
        tour.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        tour.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        ProductTourPrompt.TextWrapping = TextWrapping.Wrap;
        ProductTourPrompt.VerticalAlignment = VerticalAlignment.Center;
        skipProductTourButton.Content = "Пропустить обучение";
        Grid.SetColumn(skipProductTourButton, 1);
        tour.Children.Add(ProductTourPrompt);
        tour.Children.Add(skipProductTourButton);
        ProductTourBar.Child = tour;
        bars.Children.Add(ProductTourBar);
        Place(bars, 3, 0, columnSpan: 3);

        // Status sits in the star column and is trimmed with an ellipsis, so a long message is cut
        // short instead of crowding ProbeReading in the Auto column.
        var status = new Grid { Padding = new Thickness(12, 4, 12, 4), ColumnSpacing = 16 };
        status.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        status.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        Status.Text = "Откройте PDF, чтобы начать.";
        Status.TextTrimming = TextTrimming.CharacterEllipsis;
        Grid.SetColumn(ProbeReading, 1);
        status.Children.Add(Status);
        status.Children.Add(ProbeReading);
        Place(status, 4, 0, columnSpan: 3);

        // Only the key is set here, and the accelerator's modifiers keep their default.
        probeShortcut.Key = Windows.System.VirtualKey.I;
    }

    /// <summary>
    /// All four attached properties are written every time, spans of 1 included, so no earlier span
    /// survives. The element must not already have a parent when Root adds it.
    /// </summary>
    private void Place(FrameworkElement element, int row, int column, int rowSpan = 1, int columnSpan = 1)
    {
        Grid.SetRow(element, row);
        Grid.SetColumn(element, column);
        Grid.SetRowSpan(element, rowSpan);
        Grid.SetColumnSpan(element, columnSpan);
        Root.Children.Add(element);
    }

    /// <summary>
    /// Children are added in argument order, so the order of arguments is the left-to-right order
    /// on screen, with 4 px between them.
    /// </summary>
    private static StackPanel Row(params UIElement[] children)
    {
        var row = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 4, VerticalAlignment = VerticalAlignment.Center };
        foreach (var child in children) row.Children.Add(child);
        return row;
    }

    /// <summary>
    /// A StackPanel is vertical by default, so only the spacing is set and children stack top to
    /// bottom in argument order.
    /// </summary>
    private static StackPanel Column(double spacing, params UIElement[] children)
    {
        var column = new StackPanel { Spacing = spacing };
        foreach (var child in children) column.Children.Add(child);
        return column;
    }

    // A Segoe Fluent icon with an optional caption, and the tooltip the button shows.
    private static void Icon(ContentControl button, string glyph, string tip, string? caption = null)
    {
        // Button icons get a fixed size of 16, while the menu overload below leaves the size at
        // its default.
        var icon = new FontIcon { Glyph = glyph, FontSize = 16 };
        // With a caption, the icon and text go into one Row with the icon first. The tooltip is
        // set whether or not there is a caption.
        button.Content = caption is null ? icon : Row(icon, new TextBlock { Text = caption });
        ToolTipService.SetToolTip(button, tip);
    }

    /// <summary>
    /// Menu items show their own Text and Icon, so this overload sets those instead of Content and
    /// adds no tooltip.
    /// </summary>
    private static void Icon(MenuFlyoutItem item, string glyph, string text)
    {
        item.Text = text;
        item.Icon = new FontIcon { Glyph = glyph };
    }

    // A highlight frame of the product tour, drawn over the control it points at.
    private static Grid WithHighlight(FrameworkElement control, Border highlight)
    {
        // The frame starts hidden and ignores hit testing, so clicks pass through to the control
        // even while the frame shows.
        highlight.BorderThickness = new Thickness(2);
        highlight.CornerRadius = new CornerRadius(4);
        highlight.BorderBrush = new SolidColorBrush(Colors.Orange);
        highlight.IsHitTestVisible = false;
        highlight.Visibility = Visibility.Collapsed;
        // Both children share the grid's single cell, so the frame takes the control's size and,
        // being added later, draws on top of it. Callers must add the returned grid, not the
        // control, since the control now has the grid as its parent.
        var grid = new Grid();
        grid.Children.Add(control);
        grid.Children.Add(highlight);
        return grid;
    }

    /// <summary>
    /// Builds the three toolbar strips from left to right. Each control is given its text or icon
    /// before it is handed to Row.
    /// </summary>
    private void BuildToolbars()
    {
        // Tools on the left.
        Icon(HandTool, "\uE7C9", "Рука: двигать страницу (H)");
        Icon(ObjectsTool, "\uE8B3", "Объекты PDF в маску (V)");
        Icon(SelectionMethods, "\uE70D", "Способ выделения");
        Icon(VectorMethod, "\uE8B3", "Векторные объекты");
        PhotoTool.Text = "Предмет на фото";
        RegionTool.Text = "Смежный цвет";
        Icon(BrushTool, "\uE771", "Кисть (B)");
        Icon(EraserTool, "\uE75C", "Ластик (E)");
        Icon(FindStrokeTool, "\uE721", "Найти штрих");
        Icon(ProbeTool, "\uEF3C", "Пипетка: покрытие краской (I)");
        Icon(ToolSettingsButton, "\uE713", "Параметры инструмента");
        Icon(UndoButton, "\uE7A7", "Отменить (Ctrl+Z)");
        Icon(RedoButton, "\uE7A6", "Повторить (Ctrl+Y)");
        EditorTools.Padding = new Thickness(8, 4, 8, 4);
        // The order of arguments here is the button order in the left strip.
        EditorTools.Child = Row(HandTool, ObjectsTool, SelectionMethods, BrushTool, EraserTool, FindStrokeTool, ProbeTool,
            ToolSettingsButton, UndoButton, RedoButton);

        // Menus, preview modes, pages and zoom in the middle.
        FileMenu.Title = "Файл";
        ViewMenu.Title = "Вид";
        Icon(MenuUndo, "\uE7A7", "Отменить");
        Icon(MenuRedo, "\uE7A6", "Повторить");
        Icon(HistoryButton, "\uE81C", "История правок…");
        Icon(OpenButton, "\uE8E5", "Открыть PDF…");
        Icon(LoadButton, "\uE838", "Открыть проект маски…");
        Icon(SaveButton, "\uE74E", "Сохранить проект маски…");
        PrintTestButton.Text = "Тест печати";
        PrintTestButton.Icon = new FontIcon { Glyph = "\uE749" };
        whiteTestItem.Text = "Открыть тест белого";
        printTestItem.Text = "Сохранить тест белого…";
        // Each save item carries a PDF file name in its Tag.
        printTestItem.Tag = "white-test-sheet.pdf";
        KoiPracticeItem.Text = "Упражнение „Прилив“";
        secondPrintTestItem.Text = "Сохранить упражнение „Прилив“…";
        secondPrintTestItem.Tag = "koi-practice.pdf";
        // Two samples ship, and each has its save item above; the third item stays hidden.
        thirdPrintTestItem.Text = "Сохранить тест белого…";
        thirdPrintTestItem.Tag = "white-test-sheet.pdf";
        thirdPrintTestItem.Visibility = Visibility.Collapsed;
        Icon(startProductTourItem, "\uE897", "Обучение");
        ProbeMenu.Text = "Пипетка";
        Icon(fitItem, "\uE9A6", "Вписать страницу");
        Icon(zoomInItem, "\uE8A3", "Увеличить");
        Icon(zoomOutItem, "\uE71F", "Уменьшить");
        // The menu bar goes first in the middle strip, ahead of the preview modes.
        var menu = new MenuBar();
        menu.Items.Add(FileMenu);
        menu.Items.Add(ViewMenu);

        SourceView.Text = "Исходник";
        OverlayView.Text = "Маска поверх";
        MaskView.Text = "Покрытие";
        StockView.Text = "На материале";
        SourcePlateView.Content = "Сепарация из PDF";
        ShowMasks.Content = "Маски";
        // The two toggles sit side by side in the ProofSources panel, with the same 4 px spacing
        // Row uses.
        ProofSources.Orientation = Orientation.Horizontal;
        ProofSources.Spacing = 4;
        ProofSources.Children.Add(SourcePlateView);
        ProofSources.Children.Add(ShowMasks);
        Icon(PreviousPage, "\uE76B", "Предыдущая страница");
        Icon(NextPage, "\uE76C", "Следующая страница");
        PageNumber.VerticalAlignment = VerticalAlignment.Center;
        // A minimum width of 56 with centred text keeps the buttons after the page number from
        // shifting as its text grows or shrinks, up to that width.
        PageNumber.MinWidth = 56;
        PageNumber.TextAlignment = TextAlignment.Center;
        Icon(zoomOutButton, "\uE71F", "Уменьшить");
        FitButton.Content = "Вписать";
        ToolTipService.SetToolTip(FitButton, "Вписать страницу в окно");
        Icon(zoomInButton, "\uE8A3", "Увеличить");
        PreviewToolbar.Padding = new Thickness(8, 4, 8, 4);
        // PreviewModes is wrapped with TourMaskHighlight so the tour's frame can be drawn over the
        // mode switch.
        PreviewToolbar.Child = Row(menu, WithHighlight(PreviewModes, TourMaskHighlight), ProofSources,
            PreviousPage, PageNumber, NextPage, zoomOutButton, FitButton, zoomInButton);

        // White ink on the right.
        AutomaticWhiteButton.Content = "Создать подложку автоматически";
        ToolTipService.SetToolTip(AutomaticWhiteButton, "Рассчитать белую подложку под изображением");
        // The white-ink buttons are wrapped with their tour frames inside AutoAction and
        // SelectAction, and those panels are what the right strip holds.
        AutoAction.Children.Add(WithHighlight(AutomaticWhiteButton, TourAutomaticHighlight));
        SelectiveWhiteButton.Content = "Выбрать фрагменты подложки";
        ToolTipService.SetToolTip(SelectiveWhiteButton, "Выбрать участки белой подложки щелчком");
        SelectAction.Children.Add(WithHighlight(SelectiveWhiteButton, TourSelectiveHighlight));
        WhiteSelectionUnavailable.TextWrapping = TextWrapping.Wrap;
        // Wrapping within 220 px lets a long unavailability note take several lines instead of
        // widening the right strip.
        WhiteSelectionUnavailable.MaxWidth = 220;
        WhiteSelectionUnavailable.Visibility = Visibility.Collapsed;
        CurrentInkLabel.Text = "White";
        // CurrentInkLabel is a field inside the button's content, so its text can change later
        // without rebuilding the button. It starts as White.
        InkButton.Content = Row(new FontIcon { Glyph = "\uE790", FontSize = 16 }, CurrentInkLabel);
        ToolTipService.SetToolTip(InkButton, "Печатная сепарация");
        Icon(ExportWhiteButton, "\uEDE1", "Экспорт PDF с сепарацией", "Экспорт PDF…");
        Icon(SaveMaskProjectButton, "\uE74E", "Сохранить проект маски");

        // The white settings live in the settings button's flyout.
        AutomaticWhiteChoke.Header = "Обжим, мм";
        // The choke box ranges from 0 to 2 mm in steps of 0.01 and opens at the default underbase
        // setting.
        AutomaticWhiteChoke.Minimum = 0;
        AutomaticWhiteChoke.Maximum = 2;
        AutomaticWhiteChoke.SmallChange = 0.01;
        AutomaticWhiteChoke.Value = UnderbaseSettings.Default.ChokeMm;
        AutomaticWhiteMinimum.Header = "Минимальная деталь, мм";
        // The minimum detail box ranges from 0.1 to 5 mm in steps of 0.1 and also opens at its
        // default setting.
        AutomaticWhiteMinimum.Minimum = 0.1;
        AutomaticWhiteMinimum.Maximum = 5;
        AutomaticWhiteMinimum.SmallChange = 0.1;
        AutomaticWhiteMinimum.Value = UnderbaseSettings.Default.MinimumDetailMm;
        // Compact placement shows the spin buttons only on demand, keeping both boxes narrow
        // inside the flyout.
        foreach (var box in new[] { AutomaticWhiteChoke, AutomaticWhiteMinimum })
            box.SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Compact;
        saveMachineProfileButton.Content = "Запомнить для принтера";
        IslandWhiteToggle.Content = "Белый под островками";
        beginMaterialButton.Content = "Буквы материала…";
        WhiteLossButton.Content = "Показать потери белого";
        // The swatch is 16 × 16 and stays collapsed until it is made visible, so at first the
        // button shows only its label.
        MaterialSettingsSwatch.Width = MaterialSettingsSwatch.Height = 16;
        MaterialSettingsSwatch.CornerRadius = new CornerRadius(3);
        MaterialSettingsSwatch.Visibility = Visibility.Collapsed;
        MaterialToolButton.Content = Row(MaterialSettingsSwatch, new TextBlock { Text = "Цвет материала…" });
        Icon(WhiteSettingsButton, "\uE713", "Параметры белой подложки");
        // The flyout and its content are built once here. The settings controls live inside it for
        // the window's lifetime, stacked 8 px apart.
        WhiteSettingsButton.Flyout = new Flyout
        {
            Content = Column(8, AutomaticWhiteChoke, AutomaticWhiteMinimum, saveMachineProfileButton, IslandWhiteToggle,
                MaterialToolButton, beginMaterialButton, WhiteLossButton)
        };
        WhiteTools.Padding = new Thickness(8, 4, 8, 4);
        WhiteTools.Child = Row(AutoAction, SelectAction, WhiteSelectionUnavailable, WhiteSettingsButton, InkButton,
            WithHighlight(ExportWhiteButton, TourExportHighlight), SaveMaskProjectButton);
    }

    /// <summary>
    /// Builds the page stack, the overlay shapes on PageCanvas, and the panels that float over the
    /// viewport.
    /// </summary>
    private void BuildViewport()
    {
        // The page stack: Viewport → PageScroller → PageSurface → PageBorder → images and canvas.
        PageScroller.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
        PageScroller.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        // The ScrollViewer only scrolls, so any zoom has to come from the code that sizes the
        // page.
        PageScroller.ZoomMode = ZoomMode.Disabled;
        PageBorder.Background = new SolidColorBrush(Colors.White);
        // Anchoring the page top-left keeps canvas coordinate (0, 0) at the page's top-left corner
        // at every size.
        PageBorder.HorizontalAlignment = HorizontalAlignment.Left;
        PageBorder.VerticalAlignment = VerticalAlignment.Top;
        var page = new Grid();
        // With Fill, both images stretch over the whole page cell, so the mask lies exactly over
        // the PDF whatever each bitmap's pixel size.
        PdfImage.Stretch = MaskImage.Stretch = Stretch.Fill;
        // The mask image ignores hit testing, so pointer input is never taken by the mask layer.
        MaskImage.IsHitTestVisible = false;
        // A Canvas with no background gets no pointer events on its empty areas. The transparent
        // brush makes its whole surface take input.
        PageCanvas.Background = new SolidColorBrush(Colors.Transparent);
        // Children added later draw on top, so the order is PDF, then mask, then the interactive
        // canvas.
        page.Children.Add(PdfImage);
        page.Children.Add(MaskImage);
        page.Children.Add(PageCanvas);
        PageBorder.Child = page;
        PageSurface.Children.Add(PageBorder);
        PageScroller.Content = PageSurface;
        Viewport.Children.Add(PageScroller);

        // Overlays on the page canvas, positioned by the code in page × zoom coordinates.
        foreach (var shape in new Shape[] { HoverPath, RegionHoverPath, PhotoHoverPath, WhiteFragmentHover, ChokedWhitePath,
                     ThinWhitePath, MaterialLettersPath, MaterialBoxOutline, WhiteSelectionOutline, RegionLimitOutline,
                     ObjectFrameOutline, PhotoRepairOutline, ActiveObjectFrame, PhotoEdgeHighlight, PhotoDragOutline,
                     AreaHighlight, StrokeHighlight, StrokePreview })
        {
            // The overlays ignore hit testing so pointer input keeps reaching the canvas below
            // them. Each shape starts at 1.5 px; fills and colours are set just below.
            shape.IsHitTestVisible = false;
            shape.StrokeThickness = 1.5;
            PageCanvas.Children.Add(shape);
        }
        // One brush instance is shared by all three hover paths.
        HoverPath.Stroke = RegionHoverPath.Stroke = PhotoHoverPath.Stroke = new SolidColorBrush(Colors.DodgerBlue);
        // Color takes the alpha byte first, so a first byte of 0x60 gives a translucent fill.
        WhiteFragmentHover.Fill = new SolidColorBrush(Color(0x602090FF));
        ChokedWhitePath.Fill = new SolidColorBrush(Color(0x80FF4040));
        ThinWhitePath.Fill = new SolidColorBrush(Color(0x80FFA000));
        MaterialLettersPath.Fill = new SolidColorBrush(Color(0x6000B050));
        // Every outline in this list gets its own DodgerBlue brush and the same dash pattern.
        foreach (var outline in new Shape[] { MaterialBoxOutline, WhiteSelectionOutline, RegionLimitOutline, ObjectFrameOutline,
                     PhotoRepairOutline, ActiveObjectFrame, PhotoDragOutline })
        {
            outline.Stroke = new SolidColorBrush(Colors.DodgerBlue);
            // Dash values count in stroke thicknesses, so at 1.5 px this draws 6 px dashes with 3
            // px gaps.
            outline.StrokeDashArray = [4, 2];
        }
        PhotoEdgeHighlight.Stroke = AreaHighlight.Stroke = new SolidColorBrush(Colors.OrangeRed);
        AreaHighlight.Fill = new SolidColorBrush(Color(0x40FF4500));
        StrokeHighlight.Stroke = new SolidColorBrush(Color(0xA0FF4500));
        StrokePreview.Stroke = new SolidColorBrush(Color(0x802090FF));
        // Round joins and caps keep the stroke highlight and preview smooth at bends and ends.
        StrokeHighlight.StrokeLineJoin = StrokePreview.StrokeLineJoin = PenLineJoin.Round;
        StrokeHighlight.StrokeStartLineCap = StrokeHighlight.StrokeEndLineCap = PenLineCap.Round;
        StrokePreview.StrokeStartLineCap = StrokePreview.StrokeEndLineCap = PenLineCap.Round;
        // PhotoPoints is added after all the shapes, so it draws above them.
        PageCanvas.Children.Add(PhotoPoints);
        PhotoPoints.IsHitTestVisible = false;

        // The selection cue: a small badge with a plus, or a minus when the vertical bar hides.
        SelectionCue.Width = SelectionCue.Height = 18;
        SelectionCue.CornerRadius = new CornerRadius(9);
        SelectionCue.BorderThickness = new Thickness(1.5);
        SelectionCue.Background = new SolidColorBrush(Colors.White);
        SelectionCue.IsHitTestVisible = false;
        SelectionCue.Visibility = Visibility.Collapsed;
        // Both lines cross at (8, 8), forming a plus. Collapsing only the vertical line leaves a
        // minus.
        SelectionCueSign.Data = Geometry("M 4,8 L 12,8");
        SelectionCueVertical.Data = Geometry("M 8,4 L 8,12");
        SelectionCueSign.StrokeThickness = SelectionCueVertical.StrokeThickness = 1.5;
        SelectionCueVertical.Stroke = new SolidColorBrush(Colors.Black);
        var sign = new Grid();
        sign.Children.Add(SelectionCueSign);
        sign.Children.Add(SelectionCueVertical);
        SelectionCue.Child = sign;
        PageCanvas.Children.Add(SelectionCue);
        // The brush tip is a container holding its outline. It starts hidden and never takes
        // pointer input.
        BrushTipOutline.StrokeThickness = 1;
        BrushTip.IsHitTestVisible = false;
        BrushTip.Visibility = Visibility.Collapsed;
        BrushTip.Children.Add(BrushTipOutline);
        PageCanvas.Children.Add(BrushTip);

        // The welcome panel and the work banner over the page.
        Welcome.HorizontalAlignment = HorizontalAlignment.Center;
        Welcome.VerticalAlignment = VerticalAlignment.Center;
        Welcome.Spacing = 12;
        Welcome.Children.Add(new TextBlock { Text = "SpotMaster", FontSize = 28, FontWeight = FontWeights.SemiBold, HorizontalAlignment = HorizontalAlignment.Center });
        Welcome.Children.Add(new TextBlock { Text = "Подготовка маски белой краски для PDF", HorizontalAlignment = HorizontalAlignment.Center });
        Icon(WelcomeOpen, "\uE8E5", "Открыть PDF (Ctrl+O)", "Открыть PDF…");
        WelcomeOpen.HorizontalAlignment = HorizontalAlignment.Center;
        Welcome.Children.Add(WelcomeOpen);
        Viewport.Children.Add(Welcome);
        // The banner hangs 12 px below the top edge and stays collapsed until work is shown.
        WorkBanner.HorizontalAlignment = HorizontalAlignment.Center;
        WorkBanner.VerticalAlignment = VerticalAlignment.Top;
        WorkBanner.Margin = new Thickness(0, 12, 0, 0);
        WorkBanner.Padding = new Thickness(16, 8, 16, 8);
        WorkBanner.CornerRadius = new CornerRadius(8);
        WorkBanner.Visibility = Visibility.Collapsed;
        // The ring is always active, so it spins whenever the banner is visible.
        WorkProgress.IsActive = true;
        WorkProgress.Width = WorkProgress.Height = 20;
        WorkBanner.Child = Row(WorkProgress, new TextBlock { Text = "Выполняется…", VerticalAlignment = VerticalAlignment.Center });
        Viewport.Children.Add(WorkBanner);
        // The photo badge is placed with Canvas.SetLeft/SetTop relative to the viewport.
        PhotoBusyBadge.Padding = new Thickness(10, 6, 10, 6);
        PhotoBusyBadge.CornerRadius = new CornerRadius(6);
        PhotoBusyBadge.Visibility = Visibility.Collapsed;
        PhotoBusyRing.IsActive = true;
        PhotoBusyRing.Width = PhotoBusyRing.Height = 16;
        PhotoBusyBadge.Child = Row(PhotoBusyRing, PhotoBusyLabel);
        // The badge canvas is added last, so it sits above the page and the banner. Because it
        // ignores hit testing, the page below still gets pointer input.
        var badges = new Canvas { IsHitTestVisible = false };
        badges.Children.Add(PhotoBusyBadge);
        Viewport.Children.Add(badges);
    }

    private void BuildInspector()
    {
        // Builds the inspector: each section is made first, then all are stacked in order into
        // Auto rows of InspectorLayout.
        InspectorScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        InspectorLayout.Padding = new Thickness(12);
        InspectorLayout.RowSpacing = 12;
        MaskSummary.TextWrapping = SourcePlateStatus.TextWrapping = GeometryStatus.TextWrapping = TextWrapping.Wrap;
        MaskSummary.FontWeight = FontWeights.SemiBold;

        // The layer list with its row template.
        PrintColumnLabel.Text = "Слои маски · в печать";
        MaskObjectList.SelectionMode = ListViewSelectionMode.Single;
        // With a maximum height the list scrolls by itself instead of stretching the inspector.
        MaskObjectList.MaxHeight = 320;
        // XamlReader.Load needs the default namespace declared inside the string. The template has
        // no bindings: LayerRowChanging reads the Border, TextBlock and CheckBox by child index 0,
        // 1 and 2, so reordering them breaks its casts.
        MaskObjectList.ItemTemplate = (DataTemplate)XamlReader.Load(
            "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">"
            + "<Grid ColumnSpacing=\"8\"><Grid.ColumnDefinitions><ColumnDefinition Width=\"Auto\"/><ColumnDefinition Width=\"*\"/>"
            + "<ColumnDefinition Width=\"Auto\"/></Grid.ColumnDefinitions>"
            + "<Border Width=\"60\" Height=\"48\" BorderThickness=\"2\" CornerRadius=\"3\"><Image Stretch=\"Uniform\"/></Border>"
            + "<TextBlock Grid.Column=\"1\" VerticalAlignment=\"Center\" TextTrimming=\"CharacterEllipsis\"/>"
            + "<CheckBox Grid.Column=\"2\" MinWidth=\"0\"/></Grid></DataTemplate>");
        // Layer rows are filled in code on each container change, not through bindings.
        MaskObjectList.ContainerContentChanging += LayerRowChanging;
        StrokeList.ItemTemplate = (DataTemplate)XamlReader.Load(
            "<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><TextBlock/></DataTemplate>");
        // Stroke rows get only their title. Containers holding anything other than a StrokeRow, or
        // another template root, are left as they are.
        StrokeList.ContainerContentChanging += (_, args) =>
        {
            if (args.ItemContainer.ContentTemplateRoot is TextBlock text && args.Item is StrokeRow row) text.Text = row.Title;
        };
        StrokeList.MaxHeight = 200;
        SoloObjectToggle.Content = "Только этот слой";
        BeforeEditsToggle.Content = "До правок";
        Icon(NewManualMaskButton, "\uE710", "Новый слой маски", "Новая маска");
        Icon(LayerActionsButton, "\uE712", "Действия со слоем");
        Icon(renameLayerItem, "\uE8AC", "Переименовать…");
        MergePhotoLayersItem.Text = "Объединить слои фото…";
        KeepContourItem.Text = "Оставить контур";
        CleanPhotoLayerItem.Text = "Убрать мелкие дефекты…";
        PhotoPromptsItem.Text = "Точки модели";
        Icon(RemoveMaskButton, "\uE74D", "Удалить слой");
        MaskLayersPanel.Child = Column(6, PrintColumnLabel, MaskObjectList,
            Row(NewManualMaskButton, LayerActionsButton, SoloObjectToggle, BeforeEditsToggle));

        // White coverage of the active layer.
        LessCoverage.Content = "−";
        MoreCoverage.Content = "+";
        LayerWhitePercent.Width = 72;
        LayerWhitePercent.Header = "Белый, %";
        CoverageError.Foreground = new SolidColorBrush(Colors.IndianRed);
        CoverageError.Visibility = Visibility.Collapsed;
        LayerWhiteControl.Spacing = 4;
        LayerWhiteControl.Children.Add(Row(LessCoverage, LayerWhitePercent, MoreCoverage));
        LayerWhiteControl.Children.Add(CoverageError);

        // Edge offset and feather, in millimetres or pixels.
        EdgeUnits.Items.Add("мм");
        EdgeUnits.Items.Add("px");
        EdgeUnits.SelectedIndex = 0;
        EdgeOffset.Header = "Сдвиг края";
        // The offset range is symmetric around zero and the feather runs from zero. Both limits
        // come from MaskEdge constants.
        EdgeOffset.Minimum = -MaskEdge.MaxOffsetMm;
        EdgeOffset.Maximum = MaskEdge.MaxOffsetMm;
        EdgeFeather.Header = "Растушёвка";
        EdgeFeather.Minimum = 0;
        EdgeFeather.Maximum = MaskEdge.MaxFeatherMm;
        EdgeOffset.SmallChange = EdgeFeather.SmallChange = 0.1;
        // Both boxes open at zero, an unchanged edge.
        EdgeOffset.Value = EdgeFeather.Value = 0;
        EdgeOffset.SpinButtonPlacementMode = EdgeFeather.SpinButtonPlacementMode = NumberBoxSpinButtonPlacementMode.Compact;
        ResetEdgeButton.Content = "Сбросить край";
        // The edge section is a local panel, not a field. It reaches the layout only through the
        // sections array below.
        var edge = Column(6, new TextBlock { Text = "Край маски", FontWeight = FontWeights.SemiBold },
            Row(EdgeOffset, EdgeFeather, EdgeUnits), ResetEdgeButton);

        // Per-tool panels.
        BrushSizeLabel.Text = "Размер кисти, мм";
        // The slider runs from 0.5 to 50 mm in 0.5 steps, which gives 100 positions, and starts at
        // 5.
        BrushSize.Minimum = 0.5;
        BrushSize.Maximum = 50;
        BrushSize.StepFrequency = 0.5;
        BrushSize.SmallChange = 0.5;
        BrushSize.Value = 5;
        BrushPanel.Spacing = 4;
        // Like the other tool panels, the brush settings show only while their tool is active.
        BrushPanel.Visibility = Visibility.Collapsed;
        BrushPanel.Children.Add(BrushTarget);
        BrushPanel.Children.Add(BrushSizeLabel);
        BrushPanel.Children.Add(BrushSize);
        StrokeHint.TextWrapping = TextWrapping.Wrap;
        StrokeHint.Text = "Щёлкните по штриху на странице или выберите его в списке.";
        RemoveStrokeButton.Content = "Удалить штрих";
        // AddAll keeps argument order, so this is the top-to-bottom order inside the panel.
        AddAll(StrokePanel, StrokeOwner, StrokeHint, StrokeList, RemoveStrokeButton);
        RegionHelp.TextWrapping = TextWrapping.Wrap;
        RegionHelp.Text = "Щёлкните по цвету: смежная область того же цвета войдёт в маску. Рамкой можно ограничить поиск.";
        RegionTolerance.Header = "Допуск цвета";
        RegionTolerance.Minimum = 0;
        RegionTolerance.Maximum = 100;
        RegionTolerance.StepFrequency = 1;
        // Region tolerance runs from 0 to 100 and starts at 28.
        RegionTolerance.Value = 28;
        ClearRegionLimitButton.Content = "Снять рамку";
        ReplaceRegionToggle.Content = "Заменить";
        AddAll(RegionPanel, RegionTarget, RegionHelp, RegionTolerance, Row(ClearRegionLimitButton, ReplaceRegionToggle));
        PhotoHelp.TextWrapping = TextWrapping.Wrap;
        PhotoHelp.Text = "Обведите предмет рамкой или щёлкните по нему.";
        PhotoFrameToggle.Content = "Рамка";
        PhotoSubtractToggle.Content = "Вычесть";
        NewPhotoMaskButton.Content = "Новый предмет";
        RefinePhotoButton.Content = "Уточнить край";
        StartPhotoRepairButton.Content = "Править участок";
        AcceptPhotoRepairButton.Content = "Применить";
        CancelPhotoRepairButton.Content = "Отмена";
        PhotoRepairActions.Orientation = Orientation.Horizontal;
        PhotoRepairActions.Spacing = 4;
        PhotoRepairActions.Children.Add(AcceptPhotoRepairButton);
        PhotoRepairActions.Children.Add(CancelPhotoRepairButton);
        ClearPhotoButton.Content = "Удалить маски фото";
        AddAll(PhotoPanel, PhotoTargetLabel, PhotoHelp, Row(PhotoFrameToggle, PhotoSubtractToggle), Row(NewPhotoMaskButton, RefinePhotoButton),
            StartPhotoRepairButton, PhotoRepairActions, ClearPhotoButton);
        ObjectSelectionHelp.TextWrapping = CandidateText.TextWrapping = TextWrapping.Wrap;
        ObjectSelectionHelp.Text = "Щёлкните по объекту PDF, чтобы добавить его в маску; с Shift — убрать.";
        ObjectGroupTarget.Text = "В отдельный слой";
        ObjectActiveLayerTarget.Text = "В активный слой";
        ObjectCutoutTarget.Text = "Вырезать из маски";
        // Sharing one GroupName makes the three targets exclusive: checking one unchecks the
        // others.
        foreach (var target in new[] { ObjectGroupTarget, ObjectActiveLayerTarget, ObjectCutoutTarget })
            target.GroupName = "ObjectTarget";
        // The separate-layer target starts checked, matching the Group target.
        ObjectGroupTarget.IsChecked = true;
        ObjectActionsButton.Content = "Куда добавлять";
        AddAll(SelectionPanel, ObjectSelectionHelp, CandidateText, ObjectActionsButton);
        WhiteSelectionHelp.TextWrapping = TextWrapping.Wrap;
        WhiteSelectionHelp.Text = "Щёлкните по участку, чтобы добавить белый; с Alt — убрать.";
        endWhiteSelectionButton.Content = "Готово";
        AddAll(WhiteSelectionPanel, WhiteSelectionHelp, endWhiteSelectionButton);
        MaterialHelp.TextWrapping = TextWrapping.Wrap;
        MaterialHelp.Text = "Выберите рамкой буквы цвета материала.";
        MaterialSwatch.Width = MaterialSwatch.Height = 20;
        MaterialSwatch.CornerRadius = new CornerRadius(3);
        sampleMaterialButton.Content = "Взять цвет материала";
        BackgroundInkToggle.Content = "Снять CMYK под буквами";
        ShowMaterialButton.Content = "Показать буквы";
        PrintWhiteButton.Content = "Белый под буквами";
        AddAll(MaterialPanel, MaterialHelp, Row(MaterialSwatch, sampleMaterialButton), BackgroundInkToggle, Row(ShowMaterialButton, PrintWhiteButton));
        // The six tool panels share 6 px spacing and start hidden. BrushPanel was set up above
        // with 4 px.
        foreach (var panel in new[] { StrokePanel, RegionPanel, PhotoPanel, SelectionPanel, WhiteSelectionPanel, MaterialPanel })
        {
            panel.Spacing = 6;
            panel.Visibility = Visibility.Collapsed;
        }

        // The position in this array is the section's row in InspectorLayout, so the order here is
        // the order on screen.
        var sections = new FrameworkElement[] { MaskSummary, SourcePlateStatus, MaskLayersPanel, LayerWhiteControl, edge, GeometryStatus,
            BrushPanel, StrokePanel, RegionPanel, PhotoPanel, SelectionPanel, WhiteSelectionPanel, MaterialPanel };
        for (int i = 0; i < sections.Length; i++)
        {
            // Every section gets an Auto row, so a collapsed panel's row shrinks to fit it.
            InspectorLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(sections[i], i);
            InspectorLayout.Children.Add(sections[i]);
        }
        InspectorScroll.Content = InspectorLayout;
    }

    private static void AddAll(Panel panel, params UIElement[] children)
    {
        foreach (var child in children) panel.Children.Add(child);
    }

    // A layer row: thumbnail, title and print check box, filled from its ObjectRow; the
    // template's handlers are attached once per recycled row.
    private void LayerRowChanging(ListViewBase sender, ContainerContentChangingEventArgs args)
    {
        // Containers going into the recycle queue, other template roots and non-ObjectRow items
        // are skipped.
        if (args.InRecycleQueue || args.ItemContainer.ContentTemplateRoot is not Grid grid || args.Item is not ObjectRow row)
            return;
        // These casts depend on the child order of the template string in BuildInspector.
        var border = (Border)grid.Children[0];
        var thumbnail = (Image)border.Child;
        var title = (TextBlock)grid.Children[1];
        var print = (CheckBox)grid.Children[2];
        // The grid's Tag marks a container that already has its handlers. A recycled container
        // keeps the mark, so it never subscribes twice.
        if (grid.Tag is null)
        {
            grid.Tag = true;
            print.Click += LayerPrintClick;
            thumbnail.Loaded += LayerThumbnailLoaded;
            thumbnail.DataContextChanged += LayerThumbnailChanged;
        }
        // The grid's DataContext flows down to the thumbnail and raises its DataContextChanged.
        // The check in the refresh below also uses it to tell whether the container still shows
        // this row.
        grid.DataContext = row;
        // Fill copies every displayed value from the row. The check box and thumbnail border share
        // the row's visibility.
        void Fill()
        {
            title.Text = row.Title;
            print.IsChecked = row.InPrint;
            print.IsEnabled = row.CanSetPrint;
            // The check box and thumbnail border take the same visibility value from the row.
            print.Visibility = border.Visibility = row.LayerVisibility;
            ToolTipService.SetToolTip(print, row.PrintLabel);
            border.BorderBrush = row.ThumbnailBorder;
            thumbnail.Source = row.ThumbnailImage;
        }
        Fill();
        // Refills run through the DispatcherQueue, so a change raised off the UI thread still
        // updates the controls on it. They are skipped once the container has been recycled to
        // another row.
        row.PropertyChanged += (_, _) => DispatcherQueue.TryEnqueue(() => { if (ReferenceEquals(grid.DataContext, row)) Fill(); });
    }

    /// <summary>
    /// The uint is split from high byte to low as alpha, red, green and blue. For example,
    /// 0x11223344 gives A 0x11, R 0x22, G 0x33 and B 0x44.
    /// </summary>
    private static Windows.UI.Color Color(uint argb) =>
        Windows.UI.Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);

    /// <summary>
    /// Converts path markup the same way a XAML attribute would. For example, "M 4,8 L 12,8" is a
    /// line from (4, 8) to (12, 8).
    /// </summary>
    private static Geometry Geometry(string data) => (Geometry)XamlBindingHelper.ConvertValue(typeof(Geometry), data);
}
