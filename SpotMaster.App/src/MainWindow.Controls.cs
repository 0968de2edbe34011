/*
 * Builds the main editor window entirely in code, with no markup. Every control is a field created
 * by its initializer. InitializeComponent makes Root the window content and calls BuildLayout. It
 * then attaches event handlers to those same instances and fills the menus and flyouts. Many entry
 * points share one handler, so toolbar buttons, menu items and shortcuts for the same action run
 * the same code.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Shapes;
using Path = Microsoft.UI.Xaml.Shapes.Path;

namespace SpotMaster.App;

public sealed partial class MainWindow : Window
{
    /// <summary>
    /// Root is the window content and the drop target. Its preview key events tunnel, so
    /// EditorKeyDown and EditorKeyUp see key presses before the focused child control does.
    /// </summary>
    private Grid Root = new();
    /// <summary>
    /// Added to Root's accelerator collection and routed to ProbeShortcutInvoked. No key or
    /// modifier is assigned in InitializeComponent.
    /// </summary>
    private KeyboardAccelerator probeShortcut = new();
    private Border ProductTourBar = new();
    private InfoBar OperationError = new();
    private TextBlock Status = new();
    private TextBlock ProbeReading = new();
    private Button zoomOutButton = new();
    private Button FitButton = new();
    private Button zoomInButton = new();
    private Border EditorTools = new();
    private Border PreviewToolbar = new();
    private Border WhiteTools = new();
    private ScrollViewer InspectorScroll = new();
    private Grid InspectorLayout = new();
    private TextBlock MaskSummary = new();
    private TextBlock SourcePlateStatus = new();
    private Button SaveMaskProjectButton = new();
    private Button ExportWhiteButton = new();
    private Border TourExportHighlight = new();
    private Border MaskLayersPanel = new();
    private TextBlock PrintColumnLabel = new();
    private ListView MaskObjectList = new();
    private StackPanel LayerWhiteControl = new();
    private TextBlock BrushTarget = new();
    private TextBlock CoverageError = new();
    private TextBox LayerWhitePercent = new();
    /// <summary>
    /// LessCoverage and MoreCoverage both raise StepCoverage, so that handler must tell the
    /// direction from the sender.
    /// </summary>
    private RepeatButton LessCoverage = new();
    private RepeatButton MoreCoverage = new();
    /// <summary>
    /// Both Checked and Unchecked go to SoloObjectToggled, so the handler reads the current state
    /// rather than relying on which event fired.
    /// </summary>
    private CheckBox SoloObjectToggle = new();
    private ToggleButton BeforeEditsToggle = new();
    private Button NewManualMaskButton = new();
    private Button LayerActionsButton = new();
    private MenuFlyoutItem renameLayerItem = new();
    private MenuFlyoutItem MergePhotoLayersItem = new();
    private MenuFlyoutItem KeepContourItem = new();
    private MenuFlyoutItem CleanPhotoLayerItem = new();
    private MenuFlyoutItem PhotoPromptsItem = new();
    private MenuFlyoutItem RemoveMaskButton = new();
    private Grid AutoAction = new();
    private Grid SelectAction = new();
    private TextBlock WhiteSelectionUnavailable = new();
    private ToggleButton SelectiveWhiteButton = new();
    private Border TourSelectiveHighlight = new();
    private Button AutomaticWhiteButton = new();
    private Border TourAutomaticHighlight = new();
    private Button InkButton = new();
    private Button WhiteSettingsButton = new();
    private CheckBox IslandWhiteToggle = new();
    private Button beginMaterialButton = new();
    private Button WhiteLossButton = new();
    private TextBlock GeometryStatus = new();
    private ComboBox EdgeUnits = new();
    /// <summary>
    /// EdgeOffset and EdgeFeather share EdgeValueChanged, so a change to either value takes the
    /// same path.
    /// </summary>
    private NumberBox EdgeOffset = new();
    private NumberBox EdgeFeather = new();
    private Button ResetEdgeButton = new();
    private NumberBox AutomaticWhiteChoke = new();
    private NumberBox AutomaticWhiteMinimum = new();
    private Button saveMachineProfileButton = new();
    private Button MaterialToolButton = new();
    private Border MaterialSettingsSwatch = new();
    private TextBlock CurrentInkLabel = new();
    private StackPanel ProofSources = new();
    private Grid Viewport = new();
    private ScrollViewer PageScroller = new();
    private StackPanel Welcome = new();
    private Border WorkBanner = new();
    private ProgressRing WorkProgress = new();
    private Button WelcomeOpen = new();
    private Border PhotoBusyBadge = new();
    private ProgressRing PhotoBusyRing = new();
    private TextBlock PhotoBusyLabel = new();
    private Grid PageSurface = new();
    private Border PageBorder = new();
    private Image PdfImage = new();
    private Image MaskImage = new();
    /// <summary>
    /// Receives all pointer input on the page. PointerCaptureLost and PointerCanceled both go to
    /// PageCaptureLost, so an interrupted drag or stroke always ends through that one handler.
    /// </summary>
    private EditorCanvas PageCanvas = new();
    private Path HoverPath = new();
    private Path RegionHoverPath = new();
    private Path PhotoHoverPath = new();
    private Path WhiteFragmentHover = new();
    private Path ChokedWhitePath = new();
    private Path ThinWhitePath = new();
    private Path MaterialLettersPath = new();
    private Rectangle MaterialBoxOutline = new();
    private Polygon WhiteSelectionOutline = new();
    private Rectangle RegionLimitOutline = new();
    private Rectangle ObjectFrameOutline = new();
    private Rectangle PhotoRepairOutline = new();
    private Rectangle ActiveObjectFrame = new();
    private Path PhotoEdgeHighlight = new();
    private Canvas PhotoPoints = new();
    private Rectangle PhotoDragOutline = new();
    private Path AreaHighlight = new();
    private Polyline StrokeHighlight = new();
    private Polyline StrokePreview = new();
    private Border SelectionCue = new();
    private Grid BrushTip = new();
    private Ellipse BrushTipOutline = new();
    private Path SelectionCueSign = new();
    private Path SelectionCueVertical = new();
    /// <summary>
    /// SourcePlateView and ShowMasks both raise ProofSourceClick.
    /// </summary>
    private ToggleButton SourcePlateView = new();
    private ToggleButton ShowMasks = new();
    private Button PreviousPage = new();
    private TextBlock PageNumber = new();
    private Button NextPage = new();
    private Button ToolSettingsButton = new();
    private StackPanel MaterialPanel = new();
    private StackPanel WhiteSelectionPanel = new();
    private StackPanel SelectionPanel = new();
    private StackPanel PhotoPanel = new();
    private StackPanel RegionPanel = new();
    private StackPanel StrokePanel = new();
    private StackPanel BrushPanel = new();
    private TextBlock BrushSizeLabel = new();
    private Slider BrushSize = new();
    private TextBlock StrokeOwner = new();
    private TextBlock StrokeHint = new();
    private Button RemoveStrokeButton = new();
    private ListView StrokeList = new();
    private TextBlock RegionTarget = new();
    private TextBlock RegionHelp = new();
    private Slider RegionTolerance = new();
    private Button ClearRegionLimitButton = new();
    private ToggleButton ReplaceRegionToggle = new();
    private TextBlock PhotoTargetLabel = new();
    private TextBlock PhotoHelp = new();
    private Button StartPhotoRepairButton = new();
    private StackPanel PhotoRepairActions = new();
    private Button ClearPhotoButton = new();
    private Button AcceptPhotoRepairButton = new();
    private Button CancelPhotoRepairButton = new();
    private Button RefinePhotoButton = new();
    private ToggleButton PhotoSubtractToggle = new();
    private ToggleButton PhotoFrameToggle = new();
    private Button NewPhotoMaskButton = new();
    private Button ObjectActionsButton = new();
    private TextBlock ObjectSelectionHelp = new();
    private TextBlock CandidateText = new();
    /// <summary>
    /// These three radio items fill ObjectActionsButton's flyout and share ObjectMaskTargetChanged.
    /// </summary>
    private RadioMenuFlyoutItem ObjectGroupTarget = new();
    private RadioMenuFlyoutItem ObjectActiveLayerTarget = new();
    private RadioMenuFlyoutItem ObjectCutoutTarget = new();
    private TextBlock WhiteSelectionHelp = new();
    private Button endWhiteSelectionButton = new();
    private TextBlock MaterialHelp = new();
    private CheckBox BackgroundInkToggle = new();
    private Button ShowMaterialButton = new();
    private Button PrintWhiteButton = new();
    private Button sampleMaterialButton = new();
    private Border MaterialSwatch = new();
    /// <summary>
    /// Holds SourceView, OverlayView, MaskView and StockView in that order. SelectionChanged is
    /// attached only after the items are added, so no selection change made while filling the bar
    /// reaches PreviewModeChanged.
    /// </summary>
    private SelectorBar PreviewModes = new();
    private Border TourMaskHighlight = new();
    private SelectorBarItem SourceView = new();
    private SelectorBarItem OverlayView = new();
    private SelectorBarItem MaskView = new();
    private SelectorBarItem StockView = new();
    private ToggleButton ObjectsTool = new();
    private Button SelectionMethods = new();
    private ToggleButton BrushTool = new();
    private ToggleButton EraserTool = new();
    /// <summary>
    /// ProbeTool and the View menu's ProbeMenu both run ProbeClick, and so may the shortcut
    /// handler, so the probe can be toggled from several places.
    /// </summary>
    private ToggleButton ProbeTool = new();
    private ToggleButton HandTool = new();
    private ToggleButton FindStrokeTool = new();
    /// <summary>
    /// VectorMethod, PhotoTool and RegionTool make up the SelectionMethods flyout. Only
    /// VectorMethod goes to ChooseObjectsClick.
    /// </summary>
    private MenuFlyoutItem VectorMethod = new();
    private ToggleMenuFlyoutItem PhotoTool = new();
    private ToggleMenuFlyoutItem RegionTool = new();
    private Button skipProductTourButton = new();
    private TextBlock ProductTourPrompt = new();
    private Button UndoButton = new();
    private Button RedoButton = new();
    /// <summary>
    /// FileMenu gets undo, redo, history, open, load, save and the print-test submenu in that
    /// order, and ViewMenu gets the tour, probe, fit and zoom items.
    /// </summary>
    private MenuBarItem FileMenu = new();
    private MenuBarItem ViewMenu = new();
    private MenuFlyoutItem startProductTourItem = new();
    private ToggleMenuFlyoutItem ProbeMenu = new();
    private MenuFlyoutItem fitItem = new();
    private MenuFlyoutItem zoomInItem = new();
    private MenuFlyoutItem zoomOutItem = new();
    private MenuFlyoutItem MenuUndo = new();
    private MenuFlyoutItem MenuRedo = new();
    private MenuFlyoutItem HistoryButton = new();
    private MenuFlyoutItem OpenButton = new();
    private MenuFlyoutItem LoadButton = new();
    private MenuFlyoutItem SaveButton = new();
    /// <summary>
    /// A submenu with five entries. printTestItem, secondPrintTestItem and thirdPrintTestItem all
    /// go to SavePrintTestClick, so that handler must tell them apart by sender.
    /// </summary>
    private MenuFlyoutSubItem PrintTestButton = new();
    private MenuFlyoutItem whiteTestItem = new();
    private MenuFlyoutItem printTestItem = new();
    private MenuFlyoutItem KoiPracticeItem = new();
    private MenuFlyoutItem secondPrintTestItem = new();
    private MenuFlyoutItem thirdPrintTestItem = new();

    /// <summary>
    /// Content is set to Root before BuildLayout runs. The handlers attached here are added only
    /// after it returns, so events raised while controls are being arranged do not reach them.
    /// Handlers bind to the instances made by the field initializers, so replacing one of these
    /// fields afterwards would leave the new control without its events. Fit, zoom, undo, redo,
    /// save and open each have two entry points sharing one handler, and changing that handler
    /// changes every entry point.
    /// </summary>
    private void InitializeComponent()
    {
        Content = Root;
        BuildLayout();
        Root.AllowDrop = true;
        Root.SizeChanged += EditorSizeChanged;
        Root.PreviewKeyDown += EditorKeyDown;
        Root.PreviewKeyUp += EditorKeyUp;
        Root.DragEnter += PdfDragOver;
        Root.DragOver += PdfDragOver;
        Root.Drop += PdfDrop;
        Root.KeyboardAccelerators.Add(probeShortcut);
        probeShortcut.Invoked += ProbeShortcutInvoked;
        zoomOutButton.Click += ZoomOutClick;
        FitButton.Click += FitClick;
        zoomInButton.Click += ZoomInClick;
        InspectorScroll.SizeChanged += InspectorSizeChanged;
        SaveMaskProjectButton.Click += SaveProjectClick;
        ExportWhiteButton.Click += ExportWhiteClick;
        MaskObjectList.SelectionChanged += MaskObjectChanged;
        LayerWhitePercent.PreviewKeyDown += CoverageKeyDown;
        LayerWhitePercent.LostFocus += CoverageLostFocus;
        LayerWhitePercent.TextChanged += CoverageTextChanged;
        LessCoverage.Click += StepCoverage;
        MoreCoverage.Click += StepCoverage;
        SoloObjectToggle.Checked += SoloObjectToggled;
        SoloObjectToggle.Unchecked += SoloObjectToggled;
        BeforeEditsToggle.Click += BeforeEditsClick;
        NewManualMaskButton.Click += NewManualMaskClick;
        LayerActionsButton.Flyout = new MenuFlyout { Items = { renameLayerItem, MergePhotoLayersItem, KeepContourItem, CleanPhotoLayerItem, PhotoPromptsItem, RemoveMaskButton } };
        renameLayerItem.Click += RenameLayerClick;
        MergePhotoLayersItem.Click += MergePhotoLayersClick;
        KeepContourItem.Click += KeepContourClick;
        CleanPhotoLayerItem.Click += CleanPhotoLayerClick;
        PhotoPromptsItem.Click += TogglePhotoPromptsClick;
        RemoveMaskButton.Click += RemoveMaskClick;
        SelectiveWhiteButton.Click += BeginWhiteSelectionClick;
        AutomaticWhiteButton.Click += AutomaticWhiteClick;
        InkButton.Click += PickInkClick;
        IslandWhiteToggle.Click += ToggleIslandWhiteClick;
        beginMaterialButton.Click += BeginMaterialClick;
        WhiteLossButton.Click += ShowWhiteLossClick;
        EdgeUnits.SelectionChanged += EdgeUnitsChanged;
        EdgeOffset.ValueChanged += EdgeValueChanged;
        EdgeFeather.ValueChanged += EdgeValueChanged;
        ResetEdgeButton.Click += ResetEdgeClick;
        saveMachineProfileButton.Click += SaveMachineProfileClick;
        MaterialToolButton.Click += PickStockColorClick;
        Viewport.SizeChanged += ViewportSizeChanged;
        WelcomeOpen.Click += OpenClick;
        PageSurface.PointerWheelChanged += EditorWheelChanged;
        PageCanvas.PointerPressed += PagePressed;
        PageCanvas.PointerMoved += PageMoved;
        PageCanvas.PointerReleased += PageReleased;
        PageCanvas.PointerEntered += PageEntered;
        PageCanvas.PointerExited += PageExited;
        PageCanvas.PointerCaptureLost += PageCaptureLost;
        PageCanvas.PointerCanceled += PageCaptureLost;
        SourcePlateView.Click += ProofSourceClick;
        ShowMasks.Click += ProofSourceClick;
        PreviousPage.Click += PreviousClick;
        NextPage.Click += NextClick;
        BrushSize.ValueChanged += BrushSizeChanged;
        RemoveStrokeButton.Click += RemoveStrokeClick;
        StrokeList.SelectionChanged += StrokeSelectionChanged;
        RegionTolerance.ValueChanged += RegionToleranceChanged;
        ClearRegionLimitButton.Click += ClearRegionLimitClick;
        ReplaceRegionToggle.Click += ReplaceRegionClick;
        StartPhotoRepairButton.Click += StartPhotoRepairClick;
        ClearPhotoButton.Click += ClearPhotoClick;
        AcceptPhotoRepairButton.Click += AcceptPhotoRepairClick;
        CancelPhotoRepairButton.Click += CancelPhotoRepairClick;
        RefinePhotoButton.Click += RefinePhotoClick;
        PhotoFrameToggle.Click += PhotoFrameClick;
        NewPhotoMaskButton.Click += NewPhotoMaskClick;
        ObjectActionsButton.Flyout = new MenuFlyout { Items = { ObjectGroupTarget, ObjectActiveLayerTarget, ObjectCutoutTarget } };
        ObjectGroupTarget.Click += ObjectMaskTargetChanged;
        ObjectActiveLayerTarget.Click += ObjectMaskTargetChanged;
        ObjectCutoutTarget.Click += ObjectMaskTargetChanged;
        endWhiteSelectionButton.Click += EndWhiteSelectionClick;
        BackgroundInkToggle.Click += ToggleBackgroundInkClick;
        ShowMaterialButton.Click += ShowMaterialLettersClick;
        PrintWhiteButton.Click += PrintWhiteLettersClick;
        sampleMaterialButton.Click += SampleMaterialClick;
        PreviewModes.Items.Add(SourceView);
        PreviewModes.Items.Add(OverlayView);
        PreviewModes.Items.Add(MaskView);
        PreviewModes.Items.Add(StockView);
        PreviewModes.SelectionChanged += PreviewModeChanged;
        ObjectsTool.Click += ObjectsClick;
        SelectionMethods.Flyout = new MenuFlyout { Items = { VectorMethod, PhotoTool, RegionTool } };
        BrushTool.Click += BrushClick;
        EraserTool.Click += EraserClick;
        ProbeTool.Click += ProbeClick;
        HandTool.Click += HandClick;
        FindStrokeTool.Click += FindStrokeClick;
        VectorMethod.Click += ChooseObjectsClick;
        PhotoTool.Click += PhotoClick;
        RegionTool.Click += RegionClick;
        skipProductTourButton.Click += SkipProductTourClick;
        UndoButton.Click += UndoClick;
        RedoButton.Click += RedoClick;
        ViewMenu.Items.Add(startProductTourItem);
        ViewMenu.Items.Add(ProbeMenu);
        ViewMenu.Items.Add(fitItem);
        ViewMenu.Items.Add(zoomInItem);
        ViewMenu.Items.Add(zoomOutItem);
        startProductTourItem.Click += StartProductTourClick;
        ProbeMenu.Click += ProbeClick;
        fitItem.Click += FitClick;
        zoomInItem.Click += ZoomInClick;
        zoomOutItem.Click += ZoomOutClick;
        FileMenu.Items.Add(MenuUndo);
        FileMenu.Items.Add(MenuRedo);
        FileMenu.Items.Add(HistoryButton);
        FileMenu.Items.Add(OpenButton);
        FileMenu.Items.Add(LoadButton);
        FileMenu.Items.Add(SaveButton);
        FileMenu.Items.Add(PrintTestButton);
        MenuUndo.Click += UndoClick;
        MenuRedo.Click += RedoClick;
        HistoryButton.Click += (_, _) => ShowHistoryAsync();
        OpenButton.Click += OpenClick;
        LoadButton.Click += LoadProjectClick;
        SaveButton.Click += SaveProjectClick;
        PrintTestButton.Items.Add(whiteTestItem);
        PrintTestButton.Items.Add(printTestItem);
        PrintTestButton.Items.Add(KoiPracticeItem);
        PrintTestButton.Items.Add(secondPrintTestItem);
        PrintTestButton.Items.Add(thirdPrintTestItem);
        whiteTestItem.Click += OpenWhiteTestClick;
        printTestItem.Click += SavePrintTestClick;
        KoiPracticeItem.Click += OpenKoiPracticeClick;
        secondPrintTestItem.Click += SavePrintTestClick;
        thirdPrintTestItem.Click += SavePrintTestClick;
    }
}
