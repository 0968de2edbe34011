using System.Text.Json.Serialization;

namespace VelvaZa.Color.Native
{
    [JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, WriteIndented = false)]
    [JsonSerializable(typeof(WorkerRequest))]
    [JsonSerializable(typeof(WorkerResponse))]
    [JsonSerializable(typeof(NativePixelRect))]
    [JsonSerializable(typeof(NativePlanesDescriptor))]
    [JsonSerializable(typeof(NativePlanePlate))]
    public sealed partial class WorkerJson : JsonSerializerContext
    {
    }
}
