namespace VelvaZa.Core.Modules;

/// <summary>
/// An application module as the 5.1.0 line sees it: the built-ins and loaded
/// plugins all flow through one model. <see cref="ModuleContributions"/> declares
/// the fixed tab/menu/CLI points — the whole interface the host renders from.
/// </summary>
public interface IAppModule
{
    /// <summary>Stable identity.</summary>
    string Id { get; }

    /// <summary>Display name.</summary>
    string Name { get; }

    /// <summary>Short description.</summary>
    string Description { get; }

    /// <summary>Module version.</summary>
    Version Version { get; }

    /// <summary>True for modules always on, like the built-in viewer.</summary>
    bool IsCore { get; }

    /// <summary>What this module adds to the host's fixed tab/menu/CLI points.</summary>
    ModuleContributions Contributions { get; }

    /// <summary>Optional edition; stored separately from <see cref="Name"/>.</summary>
    string? Edition => null;

    /// <summary>Whether the module starts enabled.</summary>
    bool EnabledByDefault => true;

    /// <summary>True for modules the user can switch on and off.</summary>
    bool Toggleable => false;

    /// <summary>Called once after the host wired the contributions.</summary>
    void Initialize()
    {
    }

    /// <summary>Called once when the host closes.</summary>
    void Shutdown()
    {
    }
}

/// <summary>
/// One vertical tab the inspector renders for a module (`TabItem` + header) in
/// the fixed tab order. <paramref name="PlaceholderText"/> is the honest
/// "not implemented yet" body a stub shows.
/// </summary>
/// <param name="Id">Stable tab id (`"separations"`, …).</param>
/// <param name="Title">Tab header.</param>
/// <param name="PlaceholderText">Body for not-yet-implemented tabs; `null` when the module ships its own view.</param>
public sealed record ModuleInspectorTab(
    string Id,
    string Title,
    string? PlaceholderText = null);

/// <summary>
/// One item of the host's fixed «Модули» menu: either switches to the module's
/// tab (<see cref="OpensTabId"/>) or opens the module's own window
/// (<see cref="OpensWindowId"/>, e.g. glue).
/// </summary>
/// <param name="Id">Stable menu id.</param>
/// <param name="Text">Menu text in Russian.</param>
/// <param name="OpensTabId">Tab to activate, or <c>null</c>.</param>
/// <param name="OpensWindowId">Own window id (<c>"glue"</c>), or <c>null</c>.</param>
public sealed record ModuleMenuItem(
    string Id,
    string Text,
    string? OpensTabId = null,
    string? OpensWindowId = null);
