namespace VelvaZa.PdfCore.Queries;

/// <summary>Documented PDF contract coordinates for one exact-page query result.</summary>
public sealed record PdfQueryCoordinates(double UserUnit, int Rotation)
{
    /// <summary>PDF default user space with CropBox and Rotate left outside tree geometry and paintMatrix.</summary>
    public string Space => "PDF default page user space; y up; CropBox origin, Rotate and UserUnit not baked into paths";

    /// <summary>Widths are measured in the painting CTM user space. PDF width does not convert to physical points by itself.</summary>
    public string WidthUnits => "PDF w operand in painting CTM user space; not physical pt under arbitrary CTM/UserUnit";

    /// <summary>Whether a UserUnit value is present and derived from the trusted exact-page context.</summary>
    public bool IsUnitScaleKnown => double.IsFinite(UserUnit) && UserUnit > 0;

    /// <summary>Whether the page rotation is a PDF-supported 90-degree multiple.</summary>
    public bool IsRotationKnown => Rotation % 90 == 0;

    /// <summary>
    /// Points per PDF default user-space unit as given by UserUnit; null when the unit scale is not known.
    /// Arbitrary CTMs and non-uniform scale are not reflected in this factor.
    /// </summary>
    public double? PointsPerDefaultUserUnit => IsUnitScaleKnown ? UserUnit : null;

    /// <summary>Millimetres per PDF default user-space unit as given by UserUnit; null when the unit scale is not known.</summary>
    public double? MillimetresPerDefaultUserUnit => IsUnitScaleKnown ? UserUnit * 25.4 / 72 : null;

    /// <summary>Each exact-page segment/text geometry is already local-to-default-page, including CTM, while paintMatrix is the painting CTM.</summary>
    public string GeometryMatrices => "Each segment carries its own local-to-default-page matrix; paintMatrix is the CTM at painting";
}

/// <summary>Per-page coverage for exact-page query techniques.</summary>
public sealed record PdfQueryCoverage(
    PdfCoverage Coordinates,
    PdfCoverage PathEnumeration,
    PdfCoverage NativeSpotOperands,
    PdfCoverage ClipConstraints,
    PdfCoverage EffectiveGeometry,
    PdfCoverage Visibility,
    PdfCoverage TextAndImages,
    PdfCoverage ColorEvaluation);
