using System.Text.Json;
using System.Text.Json.Serialization;
using VelvaZa.Color.Objects;

namespace VelvaZa.Color.Profiles;

/// <summary>Where a profile came from.</summary>
public enum ProfileSource { Bundled, User, System }
