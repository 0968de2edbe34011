/*
 * Holds one page's analysis results: its number, boxes, and lists of colour spaces, images,
 * rendering intents, overprints and transparencies, all starting empty rather than null.
 */
using System.Diagnostics.CodeAnalysis;

namespace VelvaZa.Core.Model;

public sealed class PageInfo
{
    public int PageNumber { get; init; }
    public PageBoxes Boxes { get; init; } = new();
    public List<ColorSpaceInfo> ColorSpaces { get; init; } = new();
    public List<ImageInfo> Images { get; init; } = new();
    public List<RenderingIntentInfo> RenderingIntents { get; init; } = new();
    public List<OverprintInfo> Overprints { get; init; } = new();
    public List<TransparencyInfo> Transparencies { get; init; } = new();
}
