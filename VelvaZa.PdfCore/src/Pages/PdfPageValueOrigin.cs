/*
 * Tags a page value as direct, inherited, defaulted, missing or unavailable; Direct is zero.
 */
namespace VelvaZa.PdfCore.Pages;

public enum PdfPageValueOrigin
{
    Direct,
    Inherited,
    Default,
    Missing,
    Unavailable
}
