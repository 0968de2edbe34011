using Clipper2Lib;

namespace SpotMaster.App;

/// <summary>One tint level of a mask: its rings and the white ink share (0..1) they carry.</summary>
internal sealed record MaskBand(Paths64 Rings, double Tint);
