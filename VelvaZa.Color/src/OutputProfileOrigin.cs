using VelvaZa.Color.Objects;

namespace VelvaZa.Color;

/// <summary>How the chosen output profile was reached.</summary>
public enum OutputProfileOrigin { OutputIntent, Default, User, EngineBuiltin }
