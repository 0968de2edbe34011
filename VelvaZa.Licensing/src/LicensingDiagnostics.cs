/*
 * Sends licensing messages through a private trace source whose only listener forwards them to a
 * replaceable sink. While no sink is set, messages are dropped.
 */
using System.Diagnostics;

namespace VelvaZa.Licensing;

/// <summary>Single sink for local-only licensing diagnostics.</summary>
internal static class LicensingDiagnostics
{
    private static readonly TraceSource Source = CreateSource();
    private static Action<string>? sink;

    internal static void SetSink(Action<string>? write) => Volatile.Write(ref sink, write);

    /// <summary>
    /// This only installs standard error when no sink is set yet, while SetSink always replaces the
    /// sink.
    /// </summary>
    internal static void UseStandardError() => Interlocked.CompareExchange(
        ref sink, static message => Console.Error.WriteLine(message), null);

    internal static void Write(string message) => Source.TraceEvent(TraceEventType.Information, 0, message);

    private static TraceSource CreateSource()
    {
        var source = new TraceSource("VelvaZa.Licensing", SourceLevels.Information);
        // Clearing the listeners stops messages reaching the default trace listener.
        source.Listeners.Clear();
        source.Listeners.Add(new LicenseTraceListener());
        return source;
    }

    private sealed class LicenseTraceListener : TraceListener
    {
        public override void Write(string? message) => WriteLine(message);

        public override void WriteLine(string? message)
        {
            if (message is null) return;
            // Write errors from a closed or disposed sink are swallowed, so diagnostics cannot
            // break licensing.
            try { Volatile.Read(in sink)?.Invoke(message); }
            catch (Exception ex) when (ex is IOException or ObjectDisposedException) { }
        }

        /// <summary>
        /// Only the message text is passed on, without trace header fields.
        /// </summary>
        public override void TraceEvent(
            TraceEventCache? eventCache, string source, TraceEventType eventType, int id, string? message)
            => WriteLine(message);
    }
}
