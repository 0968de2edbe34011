using Microsoft.UI.Xaml;
namespace SpotMaster.App;

/// <summary>Provides application-specific behavior for the WinUI 3 host.</summary>
public partial class App : Application
{
    private MainWindow? _window;

    public App()
    {
        InitializeComponent();
    }

    /// <summary>Creates the main window and routes an optional command-line PDF path.</summary>
    /// <param name="args">Launch activation arguments supplied by WinUI.</param>
    protected override async void OnLaunched(LaunchActivatedEventArgs args)
    {
        Resources.MergedDictionaries.Add(new Microsoft.UI.Xaml.Controls.XamlControlsResources());
        _window = new MainWindow();
        _window.Activate();
        // Element zero is the executable path, so this is the first user argument. Any later
        // arguments are ignored.
        var input = Environment.GetCommandLineArgs().Skip(1).FirstOrDefault();
        // The window is activated first, so it appears before the file finishes opening.
        if (!string.IsNullOrEmpty(input)) await _window.OpenAsync(input);
    }
}
