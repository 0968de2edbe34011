/*
 * Proof results: BGRA pixel bytes paired with a receipt listing the hashes, settings, plate
 * visibility and stated limitations.
 */
namespace VelvaZa.Color;

public sealed record ColorProofReceipt(int Version, string Pipeline,
    string? SeparationFingerprint, string OutputIccSha256, string Monitor,
    string NativeBuildSha256, RenderingIntent Intent, bool PaperWhite,
    bool BlackPointCompensation, IReadOnlyList<bool> Visible,
    IReadOnlyList<string> Limitations);
public sealed record ColorProof(byte[] Bgra, ColorProofReceipt Receipt);
