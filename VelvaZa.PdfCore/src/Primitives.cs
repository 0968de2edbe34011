namespace VelvaZa.PdfCore;

/// <summary>A point in PDF user space.</summary>
public readonly record struct PdfPoint(double X, double Y);

/// <summary>
/// A PDF transformation matrix [A B C D E F] in the row-vector form of the PDF specification.
/// </summary>
public readonly record struct PdfMatrix(double A, double B, double C, double D, double E, double F)
{
    public static PdfMatrix Identity => new(1, 0, 0, 1, 0, 0);

    /// <summary>This transform followed by <paramref name="next"/> (this × next).</summary>
    public PdfMatrix Then(PdfMatrix next) => new(
        A * next.A + B * next.C, A * next.B + B * next.D,
        C * next.A + D * next.C, C * next.B + D * next.D,
        E * next.A + F * next.C + next.E, E * next.B + F * next.D + next.F);

    public PdfPoint Apply(PdfPoint point) => new(A * point.X + C * point.Y + E, B * point.X + D * point.Y + F);
}

/// <summary>An axis-aligned box; empty when it has no positive width and height.</summary>
public sealed record PdfBounds(double X0, double Y0, double X1, double Y1)
{
    public bool IsEmpty => !(X1 > X0 && Y1 > Y0);
}

/// <summary>One finding about page content that a backend reports beside its query result.</summary>
public sealed record PdfContentDiagnostic(string Code, string Detail);

/// <summary>How completely a page tree was enumerated and structurally checked.</summary>
public sealed record PdfPageTreeCoverage(Queries.PdfCoverage Enumeration, Queries.PdfCoverage Structure);

/// <summary>An indirect object's number and generation.</summary>
public sealed record PdfObjectId(int Number, int Generation);

/// <summary>One decoded content stream of a page or form, with its object id where it has one.</summary>
public sealed record ContentPart(PdfObjectId? Id, byte[] Bytes);

/// <summary>One Do of a Form XObject on the way from the page to a painting operator.</summary>
public sealed record FormInvocation(PdfObjectId? Form, string ResourceName, PdfObjectId? CallerStream, int CallerContentIndex, int DoOffset);

/// <summary>
/// Where an operator stands: the document revision, the page, the content part, the byte offset of the
/// operator in the decoded part, the part's stream id and SHA-256, and the chain of forms invoked.
/// </summary>
public sealed record SourceBinding(
    string DocumentSha256,
    int PageIndex,
    int ContentIndex,
    int OperatorOffset,
    PdfObjectId? Stream,
    string StreamSha256,
    IReadOnlyList<FormInvocation> Invocations);

/// <summary>One path segment: local points, mapped to default page space by <see cref="Matrix"/>.</summary>
public sealed record VectorSegment(PathVerb Verb, IReadOnlyList<PdfPoint> LocalPoints, PdfMatrix Matrix, SourceBinding? Source = null);

/// <summary>Progress of a page analysis, an edit or a backend read.</summary>
public sealed record PdfAnalysisProgress(
    PdfAnalysisStage Stage,
    int? PageIndex = null,
    int? TotalPages = null,
    int PagesDone = 0,
    long? BytesDone = null,
    long? TotalBytes = null,
    int Operations = 0,
    int Painted = 0,
    int Diagnostics = 0,
    double? WritePercent = null,
    int Images = 0,
    string? Detail = null,
    long ItemsDone = 0,
    long? TotalItems = null);
