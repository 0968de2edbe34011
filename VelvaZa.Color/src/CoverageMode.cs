/*
 * Names three modes for coverage: keep the numbers as they are, or convert them.
 */
namespace VelvaZa.Color;

public enum CoverageMode
{
    KeepNumbers,
    ConvertAllCmyk,
    ConvertPreserveCmyk
}
