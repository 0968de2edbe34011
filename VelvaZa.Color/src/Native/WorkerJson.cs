using System.Text.Json.Serialization;

namespace VelvaZa.Color.Native;

[JsonSerializable(typeof(WorkerRequest))]
[JsonSerializable(typeof(WorkerResponse))]
[JsonSerializable(typeof(NativePixelRect))]
[JsonSerializable(typeof(NativePlanesDescriptor))]
[JsonSerializable(typeof(NativePlanePlate))]
[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, WriteIndented = false)]
public sealed partial class WorkerJson : JsonSerializerContext;
