namespace VelvaZa.Color;

/// <summary>How an ink reads in CMYK fractions.</summary>
public readonly record struct CmykEquivalent(double C, double M, double Y, double K);
