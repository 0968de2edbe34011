namespace VelvaZa.Core.Kernel;

using System.Buffers;
using System.Security.Cryptography;
using System.Text.Json;
using VelvaZa.PdfCore;
using IOFile = System.IO.File;

/// <summary>
/// Point-in-time state of a kernel job, as reported by the worker.
/// </summary>
public sealed record KernelJobSnapshot(
    string JobId,
    string State,
    long Version,
    PdfAnalysisProgress Progress,
    KernelJobError? Error,
    int? WorkerPid,
    bool WorkerAlive,
    string? Operation,
    bool IsTerminal,
    double? ElapsedSeconds);

/// <summary>
/// A record, so two errors with the same code and message compare equal.
/// </summary>
public sealed record KernelJobError(string Code, string Message);
