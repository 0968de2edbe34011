/*
 * Declares seven job state values; Queued is the zero default, Interrupted the last.
 */
namespace VelvaZa.PdfCore.Jobs;

public enum PdfJobState
{
    Queued,
    Running,
    Cancelling,
    Cancelled,
    Completed,
    Failed,
    Interrupted
}
