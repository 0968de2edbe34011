namespace VelvaZa.Core.Kernel;

/// <summary>Where PDF kernel jobs run: in the worker process, or in this process.</summary>
public enum KernelMode { Worker, InProcess }
