namespace VelvaZa.Color.Native;

/// <summary>How separation planes travel from engine to host.</summary>
public enum PlaneTransport { Psd, SharedMemory }
