using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Markup;

namespace SpotMaster.App;

// The start in code: App.xaml stays out of the build because WinUI's XAML compiler does not run
// off Windows, so the entry point, InitializeComponent and the XAML type metadata the compiler
// would generate are written here. The WinUI control resources are merged in App.OnLaunched,
// first, because Application.Resources cannot be used while App is being constructed.
public partial class App : IXamlMetadataProvider
{
    /// <summary>Stands for what App.xaml declares: no resources, so nothing is loaded here.</summary>
    private void InitializeComponent() { }

    // WinUI resolves the control types and resources through the application's provider; the app
    // defines no XAML types of its own, so the WinUI controls' provider answers for it.
    private Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider? _controlsMetadata;
    private Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider ControlsMetadata => _controlsMetadata ??= new();

    public IXamlType GetXamlType(Type type) => ControlsMetadata.GetXamlType(type);

    public IXamlType GetXamlType(string fullName) => ControlsMetadata.GetXamlType(fullName);

    public XmlnsDefinition[] GetXmlnsDefinitions() => ControlsMetadata.GetXmlnsDefinitions();

    [STAThread]
    private static void Main(string[] args)
    {
        WinRT.ComWrappersSupport.InitializeComWrappers();
        Application.Start(_ =>
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherQueueSynchronizationContext(DispatcherQueue.GetForCurrentThread()));
            new App();
        });
    }
}
