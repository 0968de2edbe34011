namespace VelvaZa.Color;

/// <summary>Which profile wins when the request and the document disagree.</summary>
public enum ProfilePriority { OutputIntentFirst, UserOverride, EngineDefault }
