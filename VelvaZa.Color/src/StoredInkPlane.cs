namespace VelvaZa.Color;

/// <summary>
/// One separation plane as it is recorded in a sidecar: the ink name, the kind, the file the
/// plane's samples sit in, and their SHA-256.
/// </summary>
public sealed record StoredInkPlane(string Name, PlateKind Kind, string File, string Sha256);
