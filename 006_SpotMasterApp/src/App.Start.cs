using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace SpotMaster.App;

// The start in code: App.xaml stays out of the build because WinUI's XAML compiler does not run
// off Windows, so the entry point and InitializeComponent are written here.
public partial class App
{
    /// <summary>Merges the WinUI control resources that NumberBox, InfoBar and SelectorBar need.</summary>
    private void InitializeComponent() => Resources.MergedDictionaries.Add(new XamlControlsResources());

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
