namespace VelvaZa.Core.Ui;

/// What every open surface must agree on: one name, one icon. Logged at startup so
/// a support bundle shows whether the process carried the shared identity.
public static class BrandLog
{
    /// <summary>
    /// Example: Line("Viewer", "app.ico") gives "brand: display=Viewer icon=app.ico".
    /// </summary>
    public static string Line(string display, string iconFileName) => "brand: display=" + display + " icon=" + iconFileName;
}
