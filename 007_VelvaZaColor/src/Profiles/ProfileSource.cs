using System.Text.Json;
using System.Text.Json.Serialization;
using VelvaZa.Color.Objects;
using VelvaZa.PdfCore.Content;

namespace VelvaZa.Color.Profiles;

/// <summary>Where a profile came from.</summary>
public enum ProfileSource { Bundled, User, System }
