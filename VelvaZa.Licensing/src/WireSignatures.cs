/*
 * Verifies compact tokens made of three dot-separated base64 parts with an Ed25519 signature, and
 * checks their JSON payloads against a fixed schema for each token type. Verify checks the size
 * and the header first. Then it checks the signature over the first two parts. It then requires
 * the common fields plus the type's fields, along with the fixed issuer, audience, product and
 * environment values. ValidateFields checks each property by name, then applies cross-field rules
 * for the token type. PeekHeader reads the kid and typ from an unverified header without checking
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using BouncyCastle = Org.BouncyCastle.Crypto.Signers.Ed25519Signer;
using BouncyCastleKey = Org.BouncyCastle.Crypto.Parameters.Ed25519PublicKeyParameters;

namespace VelvaZa.Licensing;

static class WireSignatures {
    /// <summary>
    /// Each type string is both the token's typ header value and its key in Schemas, and Verify
    /// requires the two to match.
    /// </summary>
    internal const string Entitlement = "velvaza-entitlement-v1";
    internal const string EntitlementV2 = "velvaza-entitlement-v2";
    internal const string Delegation = "velvaza-service-key-v1";
    internal const string Challenge = "velvaza-challenge-v1";
    internal const string Proof = "velvaza-proof-v1";
    internal const string Lease = "velvaza-lease-v1";
    internal const string Status = "velvaza-status-v1";
    internal const string TaskProof = "velvaza-task-proof-v1";
    /// <summary>
    /// Policy is the only id accepted in policy_ids and in v1 entitlements. PolicyTerm is the only
    /// one EntitlementV2 accepts, and leases may carry either.
    /// </summary>
    internal const string Policy = "demo-10d-3seat-v1", PolicyTerm = "demo-term-v1";
    /// <summary>
    /// 864000 seconds is ten days, the fixed term under Policy. Other terms must fall between one
    /// day (86400) and 3650 days (315360000).
    /// </summary>
    internal const long V1TermSeconds = 864000;
    internal const long MinTermSeconds = 86400;
    internal const long MaxTermSeconds = 315360000;
    internal const int MaxEntitlementSeq = 16;
    internal const int SeatLimit = 3;
    internal const string PathPrefix = "/lic/licensing/v1/";

    /// <summary>
    /// Maps each token type to the role its signing key must have, the required aud value, and the
    /// space-separated payload fields passed to WireJson.Fields together with Common.
    /// </summary>
    static readonly Dictionary<string, Schema> Schemas = new(StringComparer.Ordinal) {
        [Entitlement] = new(
            "issuer",
            "velvaza-verifier",
            "license_id entitlement_id delivery_id customer_alias issued_at activation_not_after policy_id trial_duration_seconds seat_limit offline_limit_seconds completion_grace_seconds access_scope"
        ),
        [EntitlementV2] = new(
            "issuer",
            "velvaza-verifier",
            "license_id entitlement_id delivery_id customer_alias issued_at activation_not_after policy_id term_seconds entitlement_seq supersedes_entitlement_sha256 seat_limit offline_limit_seconds completion_grace_seconds access_scope"
        ),
        [Delegation] = new(
            "issuer",
            "velvaza-verifier",
            "delegation_id service_kid public_key allowed_types policy_ids not_before not_after"
        ),
        [Challenge] = new(
            "service",
            "velvaza-installation",
            "challenge_id operation request_id license_id installation_key_sha256 command_sha256 client_nonce server_nonce server_time expires_at"
        ),
        [Proof] = new(
            "installation",
            "velvaza-licensing",
            "challenge_id server_nonce operation request_id license_id installation_key_sha256 command_sha256 client_nonce http_method http_origin http_path"
        ),
        [Lease] = new(
            "service",
            "velvaza-executor",
            "lease_id license_id seat_id request_id entitlement_sha256 installation_key_sha256 command_sha256 license_epoch seat_epoch lease_seq policy_id access_scope trial_started_at trial_expires_at server_time not_before not_after client_nonce challenge_id"
        ),
        [Status] = new(
            "service",
            "velvaza-installation",
            "status_id license_id seat_id installation_key_sha256 license_epoch seat_epoch request_id command_sha256 client_nonce challenge_id server_time code retry_after_seconds"
        ),
        [TaskProof] = new(
            "installation",
            "velvaza-local-executor",
            "task_id executor_nonce executor_session_id task_sha256 lease_sha256 installation_key_sha256"
        ),
    };
    /// <summary>
    /// The trailing space lets Common be joined directly to a schema's field list.
    /// </summary>
    const string Common = "schema_version iss aud product environment ";

    /// <summary>
    /// Role is compared with the key's role and also picks the expected iss value in Verify.
    /// </summary>
    sealed record Schema(string Role, string Audience, string Fields);

    /// <summary>
    /// Kid must equal the token header's kid. For installation keys it must also equal the digest
    /// of PublicKey.
    /// </summary>
    internal sealed record Key(string Kid, string Role, byte[] PublicKey);

    /// <summary>
    /// Lengths are checked before BouncyCastle sees the input, and a malformed key's
    /// ArgumentException becomes false. A bad signature therefore yields false rather than an
    /// exception.
    /// </summary>
    internal static bool VerifySignature(byte[] key, byte[] input, byte[] signature) {
        if (key.Length != 32 || signature.Length != 64) {
            return false;
        }

        try {
            BouncyCastleKey publicKey = new(key, 0);
            BouncyCastle verifier = new();
            verifier.Init(false, publicKey);
            verifier.BlockUpdate(input, 0, input.Length);
            return verifier.VerifySignature(signature);
        } catch (ArgumentException) {
            return false;
        }
    }

    internal static JsonElement Verify(
        string token,
        string type,
        Key key,
        string? origin = null
    ) {
        // The size cap and the unknown-type check run before any decoding, so the Schemas lookup
        // below cannot miss.
        WireJson.Require(token.Length <= 16_384 && Schemas.ContainsKey(type));
        Schema schema = Schemas[type];
        // The limit of 4 keeps any extra dots in a fourth part, so a length of 3 rejects tokens
        // with more than three segments. Empty segments such as "a..c" are rejected too.
        string[] parts = token.Split('.', 4);
        WireJson.Require(parts.Length == 3 && parts.All(s => s.Length > 0));
        byte[] headerBytes = WireJson.Decode(parts[0]);
        WireJson.Require(headerBytes.Length <= 512);
        JsonElement header = WireJson.Parse(headerBytes);
        WireJson.Fields(header, "alg kid typ");
        string kid = WireJson.String(header, "kid");
        // The header is bound to the supplied key and the requested type before the signature is
        // checked. A token signed by a key of another role, or typed as another token kind, fails
        // here.
        WireJson.Require(
            WireJson.IsKeyId(kid)
            && kid == key.Kid
            && key.Role == schema.Role
            && WireJson.String(header, "alg") == "Ed25519"
            && WireJson.String(header, "typ") == type
        );
        byte[] payloadBytes = WireJson.Decode(parts[1]);
        // The signed input is the ASCII text of the original base64 segments "header.payload", not
        // the decoded bytes. The payload is parsed only after the signature passes.
        WireJson.Require(VerifySignature(
            key.PublicKey,
            System.Text.Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]),
            WireJson.Decode(parts[2])
        ));
        JsonElement obj = WireJson.Parse(payloadBytes);
        WireJson.Fields(obj, Common + schema.Fields);
        // Installation tokens name their own key, so their iss must be "installation:" followed by
        // the kid.
        string expectedIssuer = schema.Role switch {
            "issuer" => "velvaza-issuer",
            "service" => "velvaza-licensing",
            _ => "installation:" + kid,
        };
        // schema_version is read with a wide range and must then equal exactly 1.
        WireJson.Require(
            WireJson.Number(obj, "schema_version", min: 0, max: long.MaxValue) == 1
            && WireJson.String(obj, "iss") == expectedIssuer
            && WireJson.String(obj, "aud") == schema.Audience
            && WireJson.String(obj, "product") == "velvaza"
            && WireJson.String(obj, "environment") == "demo"
        );
        // Binds an installation token to its signing key. The kid must be the key's digest and
        // must also appear as installation_key_sha256 in the payload.
        if (schema.Role == "installation") {
            string publicFingerprint = WireJson.Digest(key.PublicKey);
            WireJson.Require(kid == publicFingerprint && WireJson.String(obj, "installation_key_sha256") == kid);
        }
        // origin matters only for Proof tokens, where a null origin fails.
        ValidateFields(obj, type, origin);
        return obj;
    }

    /// <summary>
    /// Any property not named in the switch falls to the default case, where it must be a printable
    /// ASCII string.
    /// </summary>
    static void ValidateFields(JsonElement obj, string type, string? origin) {
        foreach (JsonProperty property in obj.EnumerateObject()) {
            switch (property.Name) {
                case "issued_at"
                    or "not_after"
                    or "activation_not_after"
                    or "not_before"
                    or "expires_at"
                    or "trial_started_at"
                    or "trial_expires_at"
                    or "server_time":
                    WireJson.Number(obj, property.Name, min: 0, max: 4_102_444_800);
                    break;
                // Counters start at 1, so a zero or negative lease_seq or license_epoch fails.
                case "lease_seq" or "license_epoch":
                    WireJson.Number(obj, property.Name, min: 1, max: int.MaxValue);
                    break;
                case "seat_epoch":
                    // Zero is allowed only in Status tokens, where it must pair with a null
                    // seat_id.
                    WireJson.Number(obj, property.Name, min: type == Status ? 0 : 1, max: int.MaxValue);
                    break;
                case "seat_limit"
                    or "schema_version"
                    or "trial_duration_seconds"
                    or "offline_limit_seconds"
                    or "completion_grace_seconds"
                    or "retry_after_seconds":
                    WireJson.Number(obj, property.Name);
                    break;
                case "allowed_types":
                    ValidateSet(property.Value, Challenge, Lease, Status);
                    break;
                case "policy_ids":
                    ValidateSet(property.Value, Policy);
                    break;
                case "term_seconds":
                    WireJson.Number(obj, property.Name, min: MinTermSeconds, max: MaxTermSeconds);
                    break;
                case "entitlement_seq":
                    WireJson.Number(obj, property.Name, min: 1, max: MaxEntitlementSeq);
                    break;
                // A null seat_id outside Status, or any non-null value, falls to the default case
                // and must be a UUID string. The same holds for supersedes_entitlement_sha256,
                // which must otherwise be a hash.
                case "seat_id" when type == Status && property.Value.ValueKind == JsonValueKind.Null:
                case "supersedes_entitlement_sha256" when property.Value.ValueKind == JsonValueKind.Null:
                    break;
                case "policy_id": {
                    string policy = WireJson.String(obj, property.Name);
                    // A v2 entitlement with an unknown policy raises a distinct
                    // "package-needs-update" error instead of a generic rejection.
                    if (type == EntitlementV2 && policy != PolicyTerm) {
                        throw new LicensingProtocolException("package-needs-update");
                    }
                    // v1 types require Policy, while a Lease may also carry PolicyTerm.
                    WireJson.Require(type == EntitlementV2 || policy == Policy || (type == Lease && policy == PolicyTerm));
                    break;
                }
                case "access_scope":
                    WireJson.Require(WireJson.String(obj, property.Name) == "full-product");
                    break;
                case "operation":
                    WireJson.Require(IsOperation(WireJson.String(obj, property.Name)));
                    break;
                case "public_key" or "executor_nonce" or "client_nonce" or "server_nonce":
                    // Each nonce or key is decoded with an expected length of 32.
                    WireJson.Decode(WireJson.String(obj, property.Name), 32);
                    break;
                case "service_kid":
                    WireJson.Require(WireJson.IsKeyId(WireJson.String(obj, property.Name)));
                    break;
                default: {
                    // Only characters from space through tilde pass. Names ending in _id must also
                    // be UUIDs, and names ending in _sha256 must be hashes.
                    string value = WireJson.String(obj, property.Name);
                    WireJson.Require(value.All(c => c is >= ' ' and <= '~'));
                    if (property.Name.EndsWith("_id", StringComparison.Ordinal)) {
                        WireJson.Require(WireJson.IsUuid(value));
                    }
                    if (property.Name.EndsWith("_sha256", StringComparison.Ordinal)) {
                        WireJson.Require(WireJson.IsHash(value));
                    }
                    break;
                }
            }
        }
        // Cross-field rules run after every property has passed its own check.
        switch (type) {
            case Entitlement: {
                int alias = WireJson.String(obj, "customer_alias").Length;
                WireJson.Require(
                    alias is >= 1 and <= 64
                    && WireJson.Number(obj, "activation_not_after") > WireJson.Number(obj, "issued_at")
                    && WireJson.Number(obj, "trial_duration_seconds") == V1TermSeconds
                    && WireJson.Number(obj, "seat_limit") == SeatLimit
                    && WireJson.Number(obj, "offline_limit_seconds") == 259_200
                    && WireJson.Number(obj, "completion_grace_seconds") == 7_200
                );
                break;
            }
            case EntitlementV2: {
                int alias = WireJson.String(obj, "customer_alias").Length;
                // The last clause groups as (seq == 1) == (supersedes is null), so only the first
                // entitlement may lack a predecessor. For example, seq 2 with a null supersedes
                // fails, and seq 1 naming a hash also fails.
                WireJson.Require(
                    alias is >= 1 and <= 64
                    && WireJson.Number(obj, "activation_not_after") > WireJson.Number(obj, "issued_at")
                    && WireJson.Number(obj, "seat_limit") == SeatLimit
                    && WireJson.Number(obj, "offline_limit_seconds") == 259_200
                    && WireJson.Number(obj, "completion_grace_seconds") == 7_200
                    && WireJson.Number(obj, "entitlement_seq") == 1
                        == (WireJson.NullableString(obj, "supersedes_entitlement_sha256") is null)
                );
                break;
            }
            case Delegation:
                WireJson.Require(WireJson.Number(obj, "not_before") < WireJson.Number(obj, "not_after"));
                break;
            case Challenge:
                // A challenge must expire exactly 300 seconds after its server_time.
                WireJson.Require(WireJson.Number(obj, "expires_at") == WireJson.Number(obj, "server_time") + 300);
                break;
            case Proof:
                // Binds the proof to its HTTP request: POST, the caller's origin, and a path made
                // from PathPrefix plus the operation, such as "/lic/licensing/v1/renew".
                WireJson.Require(origin is not null
                    && WireJson.String(obj, "http_method") == "POST"
                    && WireJson.String(obj, "http_origin") == origin
                    && WireJson.String(obj, "http_path") == PathPrefix + WireJson.String(obj, "operation"));
                break;
            case Lease:
                long startedAt = WireJson.Number(obj, "trial_started_at");
                long expiresAt = WireJson.Number(obj, "trial_expires_at");
                long serverTime = WireJson.Number(obj, "server_time");
                // Policy leases need a term of exactly 864000 seconds, and other policies need one
                // to 3650 days. The lease window starts at server_time and ends at the trial
                // expiry or three days later, whichever comes first. For example, started 1000,
                // expires 865000, server 1000 gives not_after 260200.
                long term = expiresAt - startedAt;
                WireJson.Require(
                    (WireJson.String(obj, "policy_id") == Policy ? term == V1TermSeconds : term >= MinTermSeconds && term <= MaxTermSeconds)
                    && serverTime >= startedAt
                    && serverTime < expiresAt
                    && WireJson.Number(obj, "not_before") == serverTime
                    && WireJson.Number(obj, "not_after") == Math.Min(expiresAt, serverTime + 259_200)
                );
                break;
            case Status:
                // A null seat_id must come with seat_epoch 0, and a present seat_id with a nonzero
                // epoch.
                WireJson.Require(
                    (WireJson.NullableString(obj, "seat_id") is null)
                        == (WireJson.Number(obj, "seat_epoch") == 0)
                );
                // retry_after_seconds is capped at one day.
                WireJson.Number(obj, "retry_after_seconds", max: 86_400);
                WireJson.Require(
                    WireJson.String(obj, "code") is "license-revoked" or "seat-retired" or "trial-expired" or "seat-limit" or "activation-window-closed" or "recovery-required" or "challenge-invalid" or "idempotency-conflict"
                );
                break;
        }
    }

    /// <summary>
    /// Takes only the first dot-separated segment and reports null for a kid or typ that is missing
    /// or not a string. Nothing is verified here. Verify rechecks both against the key and the
    /// requested type.
    /// </summary>
    internal static (string? Kid, string? Type) PeekHeader(string token) {
        try {
            // A LicensingProtocolException from decoding or parsing yields (null, null) instead of
            // propagating.
            JsonElement header = WireJson.Parse(WireJson.Decode(token.Split('.', 2)[0]));
            return (
                header.TryGetProperty("kid", out JsonElement kid) && kid.ValueKind == JsonValueKind.String ? kid.GetString() : null,
                header.TryGetProperty("typ", out JsonElement typ) && typ.ValueKind == JsonValueKind.String ? typ.GetString() : null
            );
        } catch (LicensingProtocolException) {
            return (null, null);
        }
    }

    /// <summary>
    /// These operation names also form the final segment of a Proof's http_path.
    /// </summary>
    internal static bool IsOperation(string value) => value is "activate" or "renew" or "recover";

    /// <summary>
    /// Requires a non-empty array of distinct allowed strings. Remove fails on a repeat, so
    /// ["velvaza-lease-v1","velvaza-lease-v1"] is rejected.
    /// </summary>
    static void ValidateSet(JsonElement value, params string[] allowed) {
        WireJson.Require(value.ValueKind == JsonValueKind.Array && value.GetArrayLength() > 0);
        HashSet<string> remaining = new(allowed, StringComparer.Ordinal);
        foreach (JsonElement entry in value.EnumerateArray()) {
            WireJson.Require(entry.ValueKind == JsonValueKind.String && remaining.Remove(entry.GetString()!));
        }
    }
}
