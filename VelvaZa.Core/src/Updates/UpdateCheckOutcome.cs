namespace VelvaZa.Core.Updates;

/// <summary>The result of the last update check; Idle until one finishes.</summary>
public enum UpdateCheckOutcome { Idle, UpToDate, Ready, Error }
