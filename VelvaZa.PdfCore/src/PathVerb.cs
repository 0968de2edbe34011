/*
 * Path-building commands: move, line, cubic curve and close, with Move as the zero default.
 */
namespace VelvaZa.PdfCore;

public enum PathVerb { Move, Line, Cubic, Close }
