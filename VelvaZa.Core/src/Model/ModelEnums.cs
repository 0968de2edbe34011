namespace VelvaZa.Core.Model;

/// <summary>Resolution verdict of an image; later values are worse (the worst is the maximum).</summary>
public enum PpiLevel { None, Ok, Ignored, Unknown, BelowTarget, Low, VeryLow }

/// <summary>Where a page box value came from.</summary>
public enum BoxProvenance { Direct, Inherited, Default, Missing }

/// <summary>How an image is placed relative to its sample grid; Normal is the default.</summary>
public enum ImageOrientation { Normal, Rotated90, Rotated180, Rotated270, FlippedHorizontally, FlippedVertically, MirroredRotated, Other, Unknown }

public enum ColorSpaceType { DeviceGray, DeviceRGB, DeviceCMYK, CalGray, CalRGB, ICCBased, Indexed, Separation, DeviceN }

public enum RenderingIntent { Perceptual, RelativeColorimetric, Saturation, AbsoluteColorimetric, Unknown }

public enum TransparencyVerdict { None, Safe, NotFullyChecked, Risky }

public enum TransparencySource { ImageSoftMask, ImageSMaskInData, ExtGState, Group }

public enum TransparencyRiskKind { Text, SpotBlend, Overprint, Knockout, NonSeparable, OverImage, SoftMask, GroupSpace }

public enum ImageMaskKind { None, SoftMask, StencilMask, ColourKeyMask }
