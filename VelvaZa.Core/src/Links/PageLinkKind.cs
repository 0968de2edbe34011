/*
 * Distinguishes three kinds of page link: GoTo, Uri and Unsupported.
 */
namespace VelvaZa.Core.Links;

public enum PageLinkKind { GoTo, Uri, Unsupported }
