namespace VelvaZa.Color.Native;

/// <summary>
/// Axis-aligned rectangle describing a sub-region of a packed pixel buffer.
///
/// X / Y are the inclusive top-left corner; Width / Height are extents
/// in pixels.
/// </summary>
/// <param name="X">Inclusive left edge in source-image pixels.</param>
/// <param name="Y">Inclusive top edge in source-image pixels.</param>
/// <param name="Width">Region width in pixels.</param>
/// <param name="Height">Region height in pixels.</param>
public readonly record struct NativePixelRect(int X, int Y, int Width, int Height);
