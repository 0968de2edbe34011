/*
 * Printing option sets: units, duplex, colour handling and page range.
 */
namespace VelvaZa.Core.Printing;

public enum PrintUnits { Millimetres, Centimetres, Inches, Points }

public enum PrintDuplex { Off, LongEdge, ShortEdge }

public enum PrintColorMode { Printer, Application }

public enum PrintRangeMode { All, Current, Pages }
