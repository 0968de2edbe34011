/*
 * Holds the options for a spot path query, and Validate checks them.
 */
using System;

namespace VelvaZa.PdfCore.Queries;

public sealed record SpotPathQuery(
    string? SpotName = null,
    bool StrokeOnly = false,
    bool IncludeReservedColorants = false,
    int Offset = 0,
    int Limit = 1000,
    int Version = 1)
{
    /// <summary>
    /// Throws ArgumentException at the first failing rule: a version other than 1, an empty or
    /// over-1024-character SpotName, or a negative Offset or a Limit outside 1 to 1000.
    /// </summary>
    public void Validate()
    {
        if (Version != 1)
        {
            throw new ArgumentException("Unsupported spot query version");
        }

        if (SpotName is not null && (SpotName.Length is < 1 or > 1024))
        {
            throw new ArgumentException("SpotName must be null or 1..1024 characters");
        }

        if (Offset < 0 || Limit is < 1 or > 1000)
        {
            throw new ArgumentException("Spot query requires Offset >= 0 and Limit 1..1000");
        }
    }
}
