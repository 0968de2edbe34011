using System.Buffers;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace VelvaZa.Color.Native
{
    /// <summary>
    /// Contract types for the worker protocol.
    /// </summary>
    public sealed record WorkerRequest(
        string Method,
        object? Id,
        NativeRenderOptions? Options,
        string? InputPath,
        string Format,
        int Pages,
        int Page,
        object? Opaque,
        long FcContextId,
        FrameMaterialization FrameMaterialization,
        bool IncludeFontFiles,
        bool ExtractImages);

    /// <summary>
    /// Serialized through WorkerJson, so null members are omitted from the output: a response with
    /// no Error carries no "error" key at all. Result and Id are typed as object, so the generated
    /// context can write them only when their runtime type has metadata registered there; other
    /// types make serialization fail.
    /// </summary>
    public sealed record WorkerResponse(
        object? Id,
        object? Result,
        NativeError? Error,
        NativeJob? Job);
}

namespace VelvaZa.Color.Native
{
    // The worker serializes the contract types through a compile-time JsonSerializerContext,
    // which supplies the metadata for every type in the request/response graph without
    // relying on the reflection-based resolver. Names are camel-cased, nulls are omitted
    // and the output is written on a single line.
    [JsonSourceGenerationOptions(
        PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        WriteIndented = false)]
    [JsonSerializable(typeof(WorkerRequest))]
    [JsonSerializable(typeof(WorkerResponse))]
    [JsonSerializable(typeof(NativePixelRect))]
    [JsonSerializable(typeof(NativePlanesDescriptor))]
    [JsonSerializable(typeof(NativePlanePlate))]
    public sealed partial class WorkerJson : JsonSerializerContext;
}
