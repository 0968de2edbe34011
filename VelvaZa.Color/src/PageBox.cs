/*
 * Names the five PDF page boundary boxes, from MediaBox to ArtBox.
 */
namespace VelvaZa.Color;

public enum PageBox { MediaBox, CropBox, BleedBox, TrimBox, ArtBox }
