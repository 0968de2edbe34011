/*
 * Starts the kernel host with redirected standard streams inside a new Windows job object whose
 * only limit kills every process in the job when the job handle closes. It also answers
 * process-count and peak-memory queries against that job. Start hands the process id, process
 * handle, job handle and raw byte streams to a KernelProcess. The private structs mirror the Win32
 * job information layouts, so their field order and types must stay as they are.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace VelvaZa.Core.Kernel;

/// <summary>
/// Starts the kernel worker with piped standard streams inside a Windows job object that kills the
/// whole tree when it closes, and reads the job's process count and peak memory.
/// </summary>
internal static class KernelProcessLauncher
{
    /// <summary>
    /// These are the Win32 information class numbers for basic accounting and extended limit
    /// information.
    /// </summary>
    const int BasicAccounting = 1, ExtendedLimits = 9;
    /// <summary>
    /// This is the kill-on-job-close limit flag.
    /// </summary>
    const uint KillOnJobClose = 0x2000;

    public static KernelProcess Start(string executable, string[] arguments, Dictionary<string, string?> environment, string workingDirectory)
    {
        var info = new ProcessStartInfo(executable, arguments)
        {
            WorkingDirectory = workingDirectory, UseShellExecute = false, CreateNoWindow = true,
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        // A null value removes the variable from the child's environment.
        foreach (var (key, value) in environment)
            if (value is null) info.Environment.Remove(key); else info.Environment[key] = value;
        // The job is unnamed and uses default security.
        var job = CreateJobObject(IntPtr.Zero, null);
        if (job.IsInvalid) throw new Win32Exception();
        // Only the kill flag is set; no memory, time or process-count limit is applied.
        var limits = new ExtendedLimitInformation { BasicLimitInformation = { LimitFlags = KillOnJobClose } };
        // On failure the job handle is released before throwing; the parameterless Win32Exception
        // picks up the last error because SetLastError is on.
        if (!SetInformationJobObject(job, ExtendedLimits, ref limits, Marshal.SizeOf<ExtendedLimitInformation>()))
        { job.Dispose(); throw new Win32Exception(); }
        var process = Process.Start(info) ?? throw new Win32Exception("Kernel host did not start");
        // If assignment fails, the process tree is killed and the job released, so no host is left
        // running outside a job.
        if (!AssignProcessToJobObject(job, process.SafeHandle))
        { process.Kill(true); job.Dispose(); throw new Win32Exception(); }
        // The raw base streams are handed on, so callers choose their own encoding and buffering.
        return new KernelProcess(process.Id, process.SafeHandle, job,
            process.StandardInput.BaseStream, process.StandardOutput.BaseStream, process.StandardError.BaseStream);
    }

    public static int ActiveProcesses(SafeFileHandle job)
    {
        var accounting = new BasicAccountingInformation();
        // ActiveProcesses counts every process currently in the job, including children of the
        // host; 0 is returned when the query fails.
        return QueryInformationJobObject(job, BasicAccounting, ref accounting, Marshal.SizeOf<BasicAccountingInformation>(), IntPtr.Zero)
            ? (int)accounting.ActiveProcesses : 0;
    }

    public static (long Commit, long Working) PeakMemory(SafeFileHandle job)
    {
        var limits = new ExtendedLimitInformation();
        // Commit takes the job-wide peak and Working the highest peak of any single process in the
        // job; both are 0 when the query fails.
        return QueryInformationJobObject(job, ExtendedLimits, ref limits, Marshal.SizeOf<ExtendedLimitInformation>(), IntPtr.Zero)
            ? ((long)limits.PeakJobMemoryUsed, (long)limits.PeakProcessMemoryUsed) : (0, 0);
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern bool GetExitCodeProcess(SafeProcessHandle process, out int exitCode);

    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern bool TerminateJobObject(SafeFileHandle job, uint exitCode);

    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    static extern SafeFileHandle CreateJobObject(IntPtr attributes, string? name);

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool AssignProcessToJobObject(SafeFileHandle job, SafeProcessHandle process);

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool SetInformationJobObject(SafeFileHandle job, int infoClass, ref ExtendedLimitInformation info, int length);

    /// <summary>
    /// Two overloads of the same entry point let the struct type select the marshalled layout
    /// passed by reference.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool QueryInformationJobObject(SafeFileHandle job, int infoClass, ref ExtendedLimitInformation info, int length, IntPtr returned);

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool QueryInformationJobObject(SafeFileHandle job, int infoClass, ref BasicAccountingInformation info, int length, IntPtr returned);

    /// <summary>
    /// UIntPtr fields follow the pointer width, as the SIZE_T and ULONG_PTR fields of the native
    /// structure do.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct BasicLimitInformation
    {
        public long PerProcessUserTimeLimit, PerJobUserTimeLimit;
        public uint LimitFlags;
        public UIntPtr MinimumWorkingSetSize, MaximumWorkingSetSize;
        public uint ActiveProcessLimit;
        public UIntPtr Affinity;
        public uint PriorityClass, SchedulingClass;
    }

    [StructLayout(LayoutKind.Sequential)]
    struct ExtendedLimitInformation
    {
        public BasicLimitInformation BasicLimitInformation;
        /// <summary>
        /// These six counters are the IO_COUNTERS block laid out inline.
        /// </summary>
        public ulong ReadOperationCount, WriteOperationCount, OtherOperationCount, ReadTransferCount, WriteTransferCount, OtherTransferCount;
        public UIntPtr ProcessMemoryLimit, JobMemoryLimit, PeakProcessMemoryUsed, PeakJobMemoryUsed;
    }

    [StructLayout(LayoutKind.Sequential)]
    struct BasicAccountingInformation
    {
        public long TotalUserTime, TotalKernelTime, ThisPeriodTotalUserTime, ThisPeriodTotalKernelTime;
        public uint TotalPageFaultCount, TotalProcesses, ActiveProcesses, TotalTerminatedProcesses;
    }
}
