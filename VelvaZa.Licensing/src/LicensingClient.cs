/*
 * Keeps one license's chain of signed entitlement versions and runs a challenge-then-commit
 * exchange with a licensing service on its behalf. The constructor checks the service origin, pins
 * the issuer key, derives an Ed25519 installation key from a 32-byte seed and reads a version-1
 * package into the baseline entitlement. Each operation goes Prepare, ChallengeRequest,
 * AcceptChallenge, CommitRequest, MarkCommitSent, then AcceptResponse or BootstrapResponse, and a
 * Pending object carries the request id, nonce, command hash and accepted challenges between these
 * calls. Responses are checked through a service key that the issuer delegates and must match the
 * pending request. They then update shared state: the lease, the license and seat epochs, the
 * blocked flag and the stored statuses. Restore rebuilds that state from stored evidence.
 */
namespace VelvaZa.Licensing;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;

internal sealed class LicensingClient
{
    /// <summary>
    /// Pinned issuer key; it verifies every entitlement token and every service delegation.
    /// </summary>
    private readonly WireSignatures.Key issuer;
    /// <summary>
    /// Signs request proofs; its public half is only sent, never the seed.
    /// </summary>
    private readonly Ed25519PrivateKeyParameters installationKey;
    /// <summary>
    /// Its Kid is the digest of the raw public key and is sent as installation_key_sha256.
    /// </summary>
    private readonly WireSignatures.Key installationPublic;
    private readonly string activationToken;
    /// <summary>
    /// Ordered by entitlement sequence: index 0 is the baseline with Seq 1, and Current is the last
    /// entry.
    /// </summary>
    private readonly List<EntitlementVersion> versions = [];
    /// <summary>
    /// Highest license and seat epochs seen so far; IsStale measures incoming documents against
    /// this pair.
    /// </summary>
    private long licenseEpoch;
    private long seatEpoch;
    /// <summary>
    /// Set by a blocking signed refusal; blockingTime holds that status's server_time and is later
    /// compared to a new lease's trial end.
    /// </summary>
    private bool blocked;
    private long blockingTime;
    /// <summary>
    /// A lease verified from stored seat evidence that has not been applied yet; it takes
    /// precedence over Lease as the anchor for progress checks and is cleared when a lease is
    /// applied.
    /// </summary>
    private VerifiedLease? recoveredSeat;

    internal LicensingClient(
        string origin,
        string issuerKid,
        byte[] issuerPublic,
        byte[] package,
        byte[] seed)
    {
        Check(Uri.TryCreate(origin, UriKind.Absolute, out var uri)
            && uri.Scheme == Uri.UriSchemeHttps
            && uri.Host.Length > 0
            && uri.UserInfo.Length == 0
            && uri.GetLeftPart(UriPartial.Authority) == origin
            && origin == origin.ToLowerInvariant(), "invalid-trusted-origin");
        Check(issuerPublic.Length == 32 && WireJson.IsKeyId(issuerKid), "invalid-trusted-pin");
        Check(seed.Length == 32, "invalid-installation-key");
        Check(package.Length <= 65_536, "package-too-large");
        Origin = origin;
        issuer = new WireSignatures.Key(issuerKid, "issuer", (byte[])issuerPublic.Clone());
        // The 32-byte seed is used directly as the private key, so the same seed always gives the
        // same installation hash.
        installationKey = new Ed25519PrivateKeyParameters(seed, 0);
        var installationRaw = installationKey.GeneratePublicKey().GetEncoded();
        installationPublic = new WireSignatures.Key(
            WireJson.Digest(installationRaw), "installation", installationRaw);

        try
        {
            var root = WireJson.Parse(package);
            // This runs before the field checks and outside the mapping below, so a newer package
            // reports package-needs-update instead of package-invalid.
            if (root.TryGetProperty("package_version", out var v) &&
                v.ValueKind == JsonValueKind.Number &&
                v.TryGetInt64(out var version) && version >= 3)
            {
                throw new LicensingProtocolException("package-needs-update");
            }
            WireJson.Fields(root, "package_version entitlement_jws activation_token");
            WireJson.Require(WireJson.Number(root, "package_version", 0, long.MaxValue) == 1);
            activationToken = WireJson.String(root, "activation_token");
            // Only validates that the token decodes to 32 bytes; the decoded value is discarded.
            WireJson.Decode(activationToken, 32);
            EntitlementJws = WireJson.String(root, "entitlement_jws");
            var len = EntitlementJws.Length;
            // The token must be 1 to 16,384 printable ASCII characters, the same limit used for
            // every token read later.
            WireJson.Require(len > 0 && len <= 16_384 &&
                EntitlementJws.All(c => c is >= ' ' and <= '~'));
        }
        catch (LicensingProtocolException e) when (e.Code != "package-needs-update")
        {
            throw new LicensingProtocolException("package-invalid");
        }
        // Signature and issuer checks happen only here, after the package shape is accepted. A v1
        // token always yields Seq 1; a v2 token must declare 1 itself.
        var baseline = ReadVersion(EntitlementJws, "entitlement-invalid");
        Check(baseline.Seq == 1, "package-invalid");
        versions.Add(baseline);
        LicenseId = baseline.LicenseId;
    }

    internal string Origin { get; }
    internal string EntitlementJws { get; }
    internal string LicenseId { get; }
    internal EntitlementVersion Current => versions[^1];
    internal IReadOnlyList<EntitlementVersion> Versions => versions;
    /// <summary>
    /// Excludes the baseline, which the package already supplies, so this list can be passed back
    /// through Restore into AcceptEntitlementChain.
    /// </summary>
    internal string[] Chain => [.. versions.Skip(1).Select(v => v.Jws)];
    internal long FirstActivationDeadline => Current.ActivationNotAfter;
    internal long TermSeconds => Current.TermSeconds;
    internal string InstallationKeyHash => installationPublic.Kid;
    internal VerifiedLease? Lease { get; private set; }
    internal StoredStatus? LastStatus { get; private set; }
    internal StoredStatus? BlockingStatus { get; private set; }
    internal (VerifiedLease? Lease, long LicenseEpoch, long SeatEpoch, bool Blocked) State =>
        (Lease, licenseEpoch, seatEpoch, blocked);

    internal static byte[] CreateInstallationSeed() => RandomNumberGenerator.GetBytes(32);

    // Reads a version-2 extension file's entitlement chain. Returns null when the
    // package is not an extension file.
    internal static string[]? ReadExtensionFile(byte[] bytes)
    {
        JsonElement root;
        try { root = WireJson.Parse(bytes); }
        catch (LicensingProtocolException) { return null; }
        if (!root.TryGetProperty("package_version", out var version) ||
            version.ValueKind != JsonValueKind.Number ||
            !version.TryGetInt64(out var number) || number != 2) return null;
        try
        {
            WireJson.Fields(root, "package_version entitlement_chain");
            var array = root.GetProperty("entitlement_chain");
            WireJson.Require(array.ValueKind == JsonValueKind.Array &&
                array.GetArrayLength() is >= 1 and <= 16);
            var result = new List<string>();
            foreach (var item in array.EnumerateArray())
            {
                WireJson.Require(item.ValueKind == JsonValueKind.String);
                result.Add(item.GetString()!);
            }
            return [.. result];
        }
        catch (LicensingProtocolException)
        {
            throw new LicensingProtocolException("package-invalid");
        }
    }

    private EntitlementVersion ReadVersion(string jws, string error)
    {
        // The header is read before verification so the expected type can be chosen, and so an
        // unknown newer type can be told apart from a bad token.
        var (kid, type) = WireSignatures.PeekHeader(jws);
        var v2 = type == "velvaza-entitlement-v2";
        // A token from the pinned issuer with the entitlement type prefix but a version other than
        // 1 or 2 (for example v3) reports package-needs-update rather than invalid.
        if (kid == issuer.Kid && !v2 && type != "velvaza-entitlement-v1" &&
            type?.StartsWith("velvaza-entitlement-v", StringComparison.Ordinal) == true)
        {
            throw new LicensingProtocolException("package-needs-update");
        }
        JsonElement p;
        try { p = WireSignatures.Verify(jws, v2 ? "velvaza-entitlement-v2" : "velvaza-entitlement-v1", issuer, null); }
        catch (LicensingProtocolException e) when (e.Code != "package-needs-update")
        {
            // ForeignIssuer is set only when the header named a key id different from the pinned
            // one; AcceptEntitlementChain turns that into its own code.
            throw new LicensingProtocolException(error)
            {
                ForeignIssuer = kid is not null && kid != issuer.Kid,
            };
        }
        // The version hash is the digest of the token's ASCII bytes, the value that successors
        // name in Supersedes. V1 tokens get sequence 1, a term of 864,000 seconds (10 days) and no
        // predecessor.
        return new EntitlementVersion(jws,
            WireJson.Digest(Encoding.ASCII.GetBytes(jws)),
            WireJson.String(p, "license_id"),
            WireJson.String(p, "customer_alias"),
            WireJson.String(p, "policy_id"),
            v2 ? WireJson.Number(p, "entitlement_seq", 0, long.MaxValue) : 1,
            v2 ? WireJson.Number(p, "term_seconds", 0, long.MaxValue) : 864_000,
            WireJson.Number(p, "activation_not_after", 0, long.MaxValue),
            WireJson.Number(p, "issued_at", 0, long.MaxValue),
            v2 ? WireJson.NullableString(p, "supersedes_entitlement_sha256") : null);
    }

    internal EntitlementVersion? FindVersion(string hash) =>
        versions.Find(v => v.Hash == hash);

    /// <summary>
    /// All or nothing: new versions are collected in retained and appended only after every token
    /// passes, so any throw leaves versions unchanged. Returns how many versions were added.
    /// </summary>
    internal int AcceptEntitlementChain(IReadOnlyList<string> chain, long? trustedNow = null)
    {
        Check(chain.Count <= 16, "package-invalid");
        var retained = new List<EntitlementVersion>();
        foreach (var token in chain)
        {
            var len = token.Length;
            Check(len > 0 && len <= 16_384 && token.All(c => c is >= ' ' and <= '~'),
                "package-invalid");
            EntitlementVersion next;
            try { next = ReadVersion(token, "entitlement-invalid"); }
            catch (LicensingProtocolException e) when (e.ForeignIssuer)
            { throw new LicensingProtocolException("package-foreign-issuer"); }
            Check(next.LicenseId == LicenseId, "extension-license-mismatch");
            // Tokens already held, or repeated within this chain, are skipped, so resending a
            // known chain adds nothing and returns 0.
            if (FindVersion(next.Hash) is not null || retained.Any(v => v.Hash == next.Hash))
                continue;
            var local = retained.Count > 0 ? retained[^1] : Current;
            // Only the first new token is compared with Current. With Current at Seq 3, a new
            // token with Seq 2 fails here, while one with Seq 5 passes this check and fails the
            // next, which needs exactly 4.
            Check(next.Seq > local.Seq || retained.Count > 0,
                "package-older-than-current");
            // Each link must follow its predecessor by exactly one, name that predecessor's hash,
            // keep the alias, and never shrink the term, activation deadline or issue time.
            Check(next.Seq == local.Seq + 1 &&
                next.Supersedes == local.Hash &&
                next.TermSeconds >= local.TermSeconds &&
                next.ActivationNotAfter >= local.ActivationNotAfter &&
                next.IssuedAt >= local.IssuedAt &&
                next.Alias == local.Alias, "license-update-invalid");
            // When a time is supplied, issue times more than 300 beyond it are rejected; Restore
            // supplies none.
            Check(trustedNow is null || next.IssuedAt <= trustedNow.Value + 300,
                "entitlement-invalid");
            retained.Add(next);
        }
        versions.AddRange(retained);
        return retained.Count;
    }

    /// <summary>
    /// Creates a fresh UUID request id and a 32-byte random nonce for each call.
    /// </summary>
    internal Pending Prepare(
        string operation,
        string? seatId = null,
        long seatEpoch = 0) => Prepare(
        operation,
        Guid.NewGuid().ToString("D"),
        WireJson.Encode(RandomNumberGenerator.GetBytes(32)),
        seatId,
        seatEpoch);

    internal Pending Prepare(
        string operation,
        string requestId,
        string nonce,
        string? seatId,
        long seatEpoch,
        string? entitlementHash = null)
    {
        // Defaults to the newest entitlement, and any hash given must name a version already held.
        entitlementHash ??= Current.Hash;
        Check(WireSignatures.IsOperation(operation) && WireJson.IsUuid(requestId) &&
            FindVersion(entitlementHash) is not null && (seatId is null || WireJson.IsUuid(seatId)) &&
            seatEpoch is >= 0 and <= int.MaxValue, "command-invalid");
        try { WireJson.Decode(nonce, 32); }
        catch (LicensingProtocolException) { throw new LicensingProtocolException("command-invalid"); }
        // Activation carries no seat and epoch 0; every other operation needs a seat id and a
        // positive epoch.
        Check(operation == "activate" ? seatId is null && seatEpoch == 0 : seatId is not null && seatEpoch > 0,
            "command-seat-invalid");
        // The command bytes are fixed here. Their digest (CommandHash) binds the challenge, the
        // proof and every response to exactly these bytes.
        var command = WireJson.Emit(WireJson.Object(
            ("schema_version", 1), ("product", "velvaza"), ("environment", "demo"),
            ("operation", operation), ("request_id", requestId), ("license_id", LicenseId),
            ("entitlement_sha256", entitlementHash),
            ("installation_public_key", WireJson.Encode(installationPublic.PublicKey)),
            ("client_nonce", nonce), ("seat_id", seatId), ("seat_epoch", seatEpoch),
            ("hardware_signals", Array.Empty<object>())));
        return new Pending(this, operation, requestId, nonce, seatId, seatEpoch,
            entitlementHash, command);
    }

    /// <summary>
    /// The pending request must have been created by this instance; a null pending fails through
    /// the null-conditional rather than throwing.
    /// </summary>
    private void CheckOwner(Pending pending) =>
        Check(ReferenceEquals(pending?.Owner, this), "pending-owner-mismatch");

    /// <summary>
    /// Requires the very object stored under the challenge id, not just a matching id, so only
    /// challenges that went through AcceptChallenge qualify.
    /// </summary>
    private bool HasChallenge(Pending pending, AcceptedChallenge? challenge) =>
        ReferenceEquals(pending?.Owner, this) && challenge is not null &&
        pending.Challenges.TryGetValue(challenge.Id, out var expected) &&
        ReferenceEquals(expected, challenge);

    /// <summary>
    /// Shared by the challenge request body and the proof payload; IsBound later expects these same
    /// values back in service documents.
    /// </summary>
    private SortedDictionary<string, object?> RequestFields(Pending pending) => WireJson.Object(
        ("operation", pending.Operation), ("request_id", pending.RequestId), ("license_id", LicenseId),
        ("installation_key_sha256", InstallationKeyHash), ("command_sha256", pending.CommandHash),
        ("client_nonce", pending.Nonce));

    internal byte[] ChallengeRequest(Pending pending)
    {
        CheckOwner(pending);
        return WireJson.Emit(RequestFields(pending));
    }

    /// <summary>
    /// Reads a wrapper with one token field plus service_delegation_jws, both 1 to 16,384 printable
    /// ASCII characters; any failure becomes response-invalid.
    /// </summary>
    private static (string Token, string Delegation) ReadWrapper(byte[] bytes, string field)
    {
        try
        {
            var root = WireJson.Parse(bytes);
            WireJson.Fields(root, field + " service_delegation_jws");
            var value = WireJson.String(root, field);
            var delegation = WireJson.String(root, "service_delegation_jws");
            WireJson.Require(value.Length is > 0 and <= 16_384 &&
                delegation.Length is > 0 and <= 16_384);
            WireJson.Require(value.All(c => c is >= ' ' and <= '~') &&
                delegation.All(c => c is >= ' ' and <= '~'));
            return (value, delegation);
        }
        catch (LicensingProtocolException)
        {
            throw new LicensingProtocolException("response-invalid");
        }
    }

    /// <summary>
    /// Replaces any verification failure with the caller's error code.
    /// </summary>
    private static JsonElement Verify(string token, string type, WireSignatures.Key key, string error, string? origin = null)
    {
        try { return WireSignatures.Verify(token, type, key, origin); }
        catch (LicensingProtocolException)
        { throw new LicensingProtocolException(error); }
    }

    /// <summary>
    /// Two-step check. The issuer-signed delegation must list the document type and supply a
    /// service kid and 32-byte key, and the document is verified with that key. The document's
    /// server_time must fall in the half-open window [not_before, not_after): with a window of 1000
    /// to 2000, a server_time of 2000 fails.
    /// </summary>
    private JsonElement VerifyService((string Token, string Delegation) wrapper, string type)
    {
        var delegation = Verify(wrapper.Delegation, "velvaza-service-key-v1", issuer,
            "delegation-invalid");
        Check(delegation.GetProperty("allowed_types").EnumerateArray()
            .Any(t => t.GetString() == type), "delegation-type-denied");
        var service = new WireSignatures.Key(
            WireJson.String(delegation, "service_kid"),
            "service",
            WireJson.Decode(WireJson.String(delegation, "public_key"), 32));
        var doc = Verify(wrapper.Token, type, service, "service-document-invalid");
        var now = WireJson.Number(doc, "server_time", 0, long.MaxValue);
        var notBefore = WireJson.Number(delegation, "not_before", 0, long.MaxValue);
        var notAfter = WireJson.Number(delegation, "not_after", 0, long.MaxValue);
        Check(now >= notBefore && now < notAfter, "delegation-time-invalid");
        // A lease's own validity window must also sit inside the delegation's window.
        if (type == "velvaza-lease-v1")
        {
            Check(WireJson.Number(doc, "not_before", 0, long.MaxValue) >= notBefore &&
                WireJson.Number(doc, "not_after", 0, long.MaxValue) <= notAfter,
                "delegation-window-invalid");
        }
        return doc;
    }

    private bool IsBound(JsonElement doc, Pending pending) =>
        ReferenceEquals(pending.Owner, this) &&
        WireJson.String(doc, "license_id") == LicenseId &&
        WireJson.String(doc, "installation_key_sha256") == InstallationKeyHash &&
        WireJson.String(doc, "request_id") == pending.RequestId &&
        WireJson.String(doc, "client_nonce") == pending.Nonce &&
        WireJson.String(doc, "command_sha256") == pending.CommandHash;

    /// <summary>
    /// Only an HTTP 200 answered within less than 300 units of elapsed time is considered, before
    /// any parsing.
    /// </summary>
    internal AcceptedChallenge AcceptChallenge(
        Pending pending,
        int httpStatus,
        byte[] body,
        long elapsedSinceSend)
    {
        Check(httpStatus == 200, "challenge-http-untrusted");
        Check(elapsedSinceSend is >= 0 and < 300, "challenge-roundtrip-expired");
        CheckOwner(pending);
        var wrapper = ReadWrapper(body, "challenge_jws");
        var doc = VerifyService(wrapper, "velvaza-challenge-v1");
        Check(IsBound(doc, pending) && WireJson.String(doc, "operation") == pending.Operation,
            "challenge-binding-mismatch");
        var id = WireJson.String(doc, "challenge_id");
        // A repeated challenge id must carry the identical token. The first stored object is kept,
        // so references handed out earlier stay valid.
        if (pending.Challenges.TryGetValue(id, out var existing))
            Check(existing.Token == wrapper.Token, "challenge-id-conflict");
        else
        {
            existing = new AcceptedChallenge(
                id,
                WireJson.String(doc, "server_nonce"),
                WireJson.Number(doc, "server_time", 0, long.MaxValue),
                WireJson.Number(doc, "expires_at", 0, long.MaxValue),
                wrapper.Token,
                wrapper.Delegation);
            pending.Challenges.Add(id, existing);
        }
        // Records the latest challenge; FreshElapsed measures time only for this one.
        pending.LatestChallengeId = id;
        return existing;
    }

    /// <summary>
    /// Builds a compact signed token: an encoded header with the installation hash as kid, a dot,
    /// then the encoded payload, signed with Ed25519 over the ASCII signing input. The http_*
    /// fields tie the proof to a POST to this origin and the operation's path.
    /// </summary>
    internal string Proof(Pending pending, AcceptedChallenge challenge)
    {
        Check(HasChallenge(pending, challenge), "challenge-not-verified");
        var fields = RequestFields(pending);
        fields.Add("schema_version", 1);
        fields.Add("iss", "installation:" + InstallationKeyHash);
        fields.Add("aud", "velvaza-licensing");
        fields.Add("product", "velvaza");
        fields.Add("environment", "demo");
        fields.Add("challenge_id", challenge.Id);
        fields.Add("server_nonce", challenge.Nonce);
        fields.Add("http_method", "POST");
        fields.Add("http_origin", Origin);
        fields.Add("http_path", "/lic/licensing/v1/" + pending.Operation);
        var unsigned = WireJson.Encode(
            WireJson.Emit(WireJson.Object(("alg", "Ed25519"), ("kid", InstallationKeyHash), ("typ", "velvaza-proof-v1")))) +
            '.' + WireJson.Encode(WireJson.Emit(fields));
        var signer = new Ed25519Signer();
        signer.Init(true, installationKey);
        var bytes = Encoding.ASCII.GetBytes(unsigned);
        signer.BlockUpdate(bytes, 0, bytes.Length);
        return unsigned + '.' + WireJson.Encode(signer.GenerateSignature());
    }

    internal byte[] CommitRequest(Pending pending, AcceptedChallenge challenge) =>
        CommitRequest(pending, challenge, out _);

    /// <summary>
    /// The proof is returned as well so the caller can keep the exact signed string that goes into
    /// the body.
    /// </summary>
    internal byte[] CommitRequest(Pending pending, AcceptedChallenge challenge, out string proof)
    {
        proof = Proof(pending, challenge);
        return WireJson.Emit(WireJson.Object(
            ("command_b64", pending.EncodedCommand),
            ("proof_jws", proof)));
    }

    /// <summary>
    /// Activation sends the package's activation token, and renew sends nothing (supplying a token
    /// is an error). Any other operation needs a recovery token that decodes to 32 bytes; null
    /// becomes an empty string and fails.
    /// </summary>
    internal string? BearerToken(Pending pending, string? recoveryToken = null)
    {
        CheckOwner(pending);
        if (pending.Operation == "activate") return activationToken;
        if (pending.Operation == "renew")
        {
            Check(string.IsNullOrEmpty(recoveryToken), "unexpected-bearer");
            return null;
        }
        try
        {
            WireJson.Decode(recoveryToken ?? "", 32);
            return recoveryToken;
        }
        catch (LicensingProtocolException)
        { throw new LicensingProtocolException("recovery-token-required"); }
    }

    /// <summary>
    /// Checks an outgoing request against the pending state: the method, origin and path must
    /// match, and the body's command must equal the pending command. The proof must verify under
    /// this installation key and origin and name a challenge already accepted for this request.
    /// </summary>
    internal void CheckOutgoing(
        Pending pending,
        string method,
        string origin,
        string requestTarget,
        byte[] body)
    {
        CheckOwner(pending);
        Check(method == "POST" && origin == Origin &&
            requestTarget == "/lic/licensing/v1/" + pending.Operation, "request-target-mismatch");
        string command;
        string proof;
        JsonElement p;
        try
        {
            var root = WireJson.Parse(body);
            WireJson.Fields(root, "command_b64 proof_jws");
            command = WireJson.String(root, "command_b64");
            proof = WireJson.String(root, "proof_jws");
            WireJson.Require(command.Length > 0 && proof.Length is > 0 and <= 16_384 &&
                command.All(c => c is >= ' ' and <= '~') && proof.All(c => c is >= ' ' and <= '~'));
        }
        catch (LicensingProtocolException) { throw new LicensingProtocolException("request-invalid"); }
        Check(command == pending.EncodedCommand, "request-command-mismatch");
        p = Verify(proof, "velvaza-proof-v1", installationPublic, "request-proof-invalid", Origin);
        Check(IsBound(p, pending) && WireJson.String(p, "operation") == pending.Operation &&
            pending.Challenges.TryGetValue(WireJson.String(p, "challenge_id"), out var challenge) &&
            WireJson.String(p, "server_nonce") == challenge.Nonce, "request-challenge-mismatch");
    }

    internal void MarkCommitSent(
        Pending pending,
        AcceptedChallenge challenge,
        long monotonicNow)
    {
        Check(HasChallenge(pending, challenge) && monotonicNow >= 0, "invalid-send-evidence");
        // Only the first send is recorded; retries keep it, so the elapsed time is measured from
        // the earliest send a response could answer.
        challenge.FirstCommitSend ??= monotonicNow;
    }

    internal ExchangeResult BootstrapResponse(
        Pending pending,
        int status,
        byte[] body,
        long monotonicNow,
        long minimumUtc = 0)
    {
        // Refusals go through AcceptResponse with effectiveNow 0, which is only used on the 200
        // path.
        if (status != 200) return AcceptResponse(pending, status, body, 0, monotonicNow);
        CheckOwner(pending);
        var (grant, challenge) = ReadLease(pending, body);
        var elapsed = FreshElapsed(pending, challenge, monotonicNow);
        Check(elapsed is not null, "time-evidence-required");
        // Time comes from the lease itself: with server_time 1000, elapsed 4 and minimumUtc 900,
        // now becomes 1004. A lease without fresh send evidence is rejected.
        return ApplyLease(grant, Math.Max(minimumUtc, grant.ServerTime + elapsed.Value), elapsed);
    }

    /// <summary>
    /// Verifies and binds a lease response to the pending request and returns its seat, without
    /// changing any client state.
    /// </summary>
    internal (string SeatId, long SeatEpoch) VerifiedSeatForRenewal(Pending pending, byte[] body)
    {
        CheckOwner(pending);
        var grant = ReadLease(pending, body).Lease;
        return (grant.SeatId, grant.SeatEpoch);
    }

    /// <summary>
    /// Same checks as above, but returns the raw lease and delegation tokens so they can be stored
    /// as seat evidence.
    /// </summary>
    internal StoredLease SeatEvidenceForRenewal(Pending pending, byte[] body)
    {
        CheckOwner(pending);
        var grant = ReadLease(pending, body).Lease;
        return new StoredLease(grant.LeaseJws, grant.DelegationJws);
    }

    /// <summary>
    /// Returns null unless the challenge is the latest one, its first send time is known and not
    /// marked unavailable, and the gap is between 0 and 30. Sent at 100 and now 125 gives 25; now
    /// 131 gives null.
    /// </summary>
    private static long? FreshElapsed(Pending pending, AcceptedChallenge challenge, long monotonicNow)
    {
        if (pending.LatestChallengeId != challenge.Id || challenge.OriginalSendUnavailable ||
            challenge.FirstCommitSend is not { } sent || monotonicNow < sent ||
            monotonicNow - sent > 30)
        {
            return null;
        }
        return monotonicNow - sent;
    }

    internal ExchangeResult AcceptResponse(
        Pending pending,
        int status,
        byte[] body,
        long effectiveNow,
        long monotonicNow)
    {
        CheckOwner(pending);
        if (status == 200)
        {
            var (grant, responseChallenge) = ReadLease(pending, body);
            return ApplyLease(grant, effectiveNow, FreshElapsed(pending, responseChallenge, monotonicNow));
        }
        // Statuses other than 200, 403 and 409 return an untrusted-http result and change no
        // state.
        if (status is not 403 and not 409)
            return new ExchangeResult("untrusted-http", $"http-{status}", false, 0, 0, 0, 0, null);
        var wrapper = ReadWrapper(body, "status_jws");
        var doc = VerifyService(wrapper, "velvaza-status-v1");
        var serverTime = WireJson.Number(doc, "server_time", 0, long.MaxValue);
        // The refusal must be bound to this request and a known challenge, and it cannot predate
        // that challenge's issue time.
        Check(IsBound(doc, pending) && pending.Challenges.TryGetValue(
            WireJson.String(doc, "challenge_id"), out var challenge) &&
            serverTime >= challenge.Issued, "status-binding-mismatch");
        var statusLicense = WireJson.Number(doc, "license_epoch", 0, long.MaxValue);
        var statusSeat = WireJson.Number(doc, "seat_epoch", 0, long.MaxValue);
        Check(!IsStale(statusLicense, statusSeat), "stale-status");
        var code = WireJson.String(doc, "code");
        // seat-limit, idempotency-conflict and challenge-invalid must come with 409; every other
        // code must come with 403.
        var expected = code is "seat-limit" or "idempotency-conflict" or "challenge-invalid" ? 409 : 403;
        Check(status == expected, "status-http-mismatch");
        var statusSeatId = WireJson.NullableString(doc, "seat_id");
        Check(Lease is null || statusSeatId is null || statusSeatId == Lease.SeatId,
            "status-seat-mismatch");
        // Blocks on terminal codes, or when the status reports an epoch beyond the current
        // lease's.
        if (code is "license-revoked" or "seat-retired" or "trial-expired" ||
            (Lease is not null && (statusLicense > Lease.LicenseEpoch ||
            statusSeat > Lease.SeatEpoch)))
        {
            blocked = true;
            blockingTime = serverTime;
            BlockingStatus = new StoredStatus(wrapper.Token, wrapper.Delegation, code);
        }
        // Epochs only ever move forward, even for refusals that do not block.
        licenseEpoch = Math.Max(licenseEpoch, statusLicense);
        seatEpoch = Math.Max(seatEpoch, statusSeat);
        LastStatus = new StoredStatus(wrapper.Token, wrapper.Delegation, code);
        return new ExchangeResult("signed-refusal", code, false, serverTime, 0,
            WireJson.Number(doc, "retry_after_seconds", 0, long.MaxValue), 0, null);
    }

    private (VerifiedLease Lease, AcceptedChallenge Challenge) ReadLease(Pending pending, byte[] body)
    {
        var wrapper = ReadWrapper(body, "lease_jws");
        var (grant, doc) = ReadSignedLease(wrapper);
        // The response must name a challenge accepted for this request; its server_time must lie
        // in [Issued, Expires), and it must use the pending request's entitlement.
        var challenge = pending.Challenges.GetValueOrDefault(WireJson.String(doc, "challenge_id"));
        Check(IsBound(doc, pending) && challenge is not null &&
            grant.ServerTime >= challenge.Issued && grant.ServerTime < challenge.Expires &&
            WireJson.String(doc, "entitlement_sha256") == pending.EntitlementHash,
            "lease-binding-mismatch");
        // Activation may create any seat; other operations must get back the seat and epoch they
        // sent.
        Check(pending.Operation == "activate" || (grant.SeatId == pending.SeatId &&
            grant.SeatEpoch == pending.SeatEpoch), "lease-seat-mismatch");
        return (grant, challenge);
    }

    private (VerifiedLease Lease, JsonElement Document) ReadSignedLease(
        (string Token, string Delegation) wrapper)
    {
        var doc = VerifyService(wrapper, "velvaza-lease-v1");
        // The entitlement must be a version already held, and the trial length must equal its
        // term: with term 864,000 and trial_started_at 5000, trial_expires_at must be 869,000.
        var entitlement = FindVersion(WireJson.String(doc, "entitlement_sha256"));
        Check(WireJson.String(doc, "license_id") == LicenseId &&
            WireJson.String(doc, "installation_key_sha256") == InstallationKeyHash &&
            entitlement is not null && WireJson.String(doc, "policy_id") == entitlement.PolicyId &&
            WireJson.Number(doc, "trial_expires_at", 0, long.MaxValue) -
                WireJson.Number(doc, "trial_started_at", 0, long.MaxValue) == entitlement.TermSeconds,
            "lease-binding-mismatch");
        var grant = new VerifiedLease(
            WireJson.String(doc, "lease_id"),
            WireJson.String(doc, "seat_id"),
            WireJson.Number(doc, "license_epoch", 0, long.MaxValue),
            WireJson.Number(doc, "seat_epoch", 0, long.MaxValue),
            WireJson.Number(doc, "lease_seq", 0, long.MaxValue),
            WireJson.Number(doc, "trial_started_at", 0, long.MaxValue),
            WireJson.Number(doc, "trial_expires_at", 0, long.MaxValue),
            WireJson.Number(doc, "server_time", 0, long.MaxValue),
            WireJson.Number(doc, "not_before", 0, long.MaxValue),
            WireJson.Number(doc, "not_after", 0, long.MaxValue),
            wrapper.Token, wrapper.Delegation, entitlement!.Seq);
        return (grant, doc);
    }

    /// <summary>
    /// Checks only the signature and binding to this license and installation, with no challenge or
    /// time checks, so stored leases can be read back.
    /// </summary>
    internal VerifiedLease VerifySeatEvidence(StoredLease evidence) =>
        ReadSignedLease((evidence.Jws, evidence.Delegation)).Lease;

    /// <summary>
    /// Stored seat evidence must not be stale and must progress from the current anchor; it then
    /// becomes the new anchor until a lease is applied.
    /// </summary>
    internal VerifiedLease RememberSeatEvidence(StoredLease evidence)
    {
        var grant = VerifySeatEvidence(evidence);
        Check(!IsStale(grant.LicenseEpoch, grant.SeatEpoch), "stale-lease");
        var anchor = recoveredSeat ?? Lease;
        if (anchor is not null) CheckLeaseProgress(grant, anchor);
        recoveredSeat = grant;
        return grant;
    }

    /// <summary>
    /// Order matters. The chain comes first so the stored lease's entitlement hash can be found,
    /// and epochs are set before statuses because VerifyStoredStatus compares against them. Seat
    /// evidence comes last because it is checked against the restored lease.
    /// </summary>
    internal void Restore(StoredLicensingState state)
    {
        if (state.EntitlementChain is { Length: > 0 } chain)
        {
            var added = AcceptEntitlementChain(chain);
            // Every stored link must be new to this instance; a chain holding an already-known
            // version counts short and fails.
            Check(added == chain.Length, "license-recovery-required");
        }
        if (state.Lease is { } stored)
        {
            Lease = VerifySeatEvidence(stored);
        }
        licenseEpoch = state.LicenseEpoch;
        seatEpoch = state.SeatEpoch;
        // Stored epochs must be non-negative and not below the restored lease's own epochs.
        Check(licenseEpoch >= 0 && seatEpoch >= 0 &&
            (Lease is null || !IsStale(licenseEpoch, seatEpoch, Lease.LicenseEpoch, Lease.SeatEpoch)),
            "license-recovery-required");
        if (state.Status is { } status) VerifyStoredStatus(status);
        if (state.BlockingStatus is { } terminal)
        {
            blockingTime = VerifyStoredStatus(terminal);
            blocked = true;
        }
        LastStatus = state.Status;
        BlockingStatus = state.BlockingStatus;
        if (state.SeatEvidence is { } seatEvidence)
        {
            var seat = VerifySeatEvidence(seatEvidence);
            var anchor = Lease;
            if (anchor is not null) CheckLeaseProgress(seat, anchor);
            recoveredSeat = seat;
        }
    }

    /// <summary>
    /// Re-verifies a stored status: it must match this license, installation and stored code, and
    /// not be older than the current epochs. Returns its server_time.
    /// </summary>
    private long VerifyStoredStatus(StoredStatus status)
    {
        var doc = VerifyService((status.Jws, status.Delegation), "velvaza-status-v1");
        Check(WireJson.String(doc, "license_id") == LicenseId &&
            WireJson.String(doc, "installation_key_sha256") == InstallationKeyHash &&
            WireJson.String(doc, "code") == status.Code &&
            !IsStale(licenseEpoch, seatEpoch,
                WireJson.Number(doc, "license_epoch", 0, long.MaxValue),
                WireJson.Number(doc, "seat_epoch", 0, long.MaxValue)), "status-binding-mismatch");
        return WireJson.Number(doc, "server_time", 0, long.MaxValue);
    }

    private ExchangeResult ApplyLease(VerifiedLease grant, long now, long? anchorElapsed)
    {
        Check(now >= grant.NotBefore, "lease-not-yet-valid");
        Check(now < grant.NotAfter, "lease-expired");
        Check(!IsStale(grant.LicenseEpoch, grant.SeatEpoch), "stale-lease");
        // A lease is compared with the recovered seat first, then with the applied lease.
        var retained = recoveredSeat ?? Lease;
        if (retained is { } old)
        {
            CheckLeaseProgress(grant, old);
            // The same lease identity arriving again is refused while blocked. If it is exactly
            // the current lease, nothing changes and cached-lease is returned; otherwise it needs
            // fresh time evidence to be applied.
            if (grant.LicenseEpoch == old.LicenseEpoch && grant.SeatEpoch == old.SeatEpoch &&
                grant.Sequence == old.Sequence)
            {
                Check(!blocked, "lease-blocked-by-status");
                if (Lease?.LeaseJws == old.LeaseJws)
                    return new ExchangeResult("cached-lease", null, false, old.ServerTime, old.NotAfter, 0, 0, null);
                Check(anchorElapsed is not null, "time-evidence-required");
            }
        }
        // A trial-expired block can be lifted by a time-anchored lease whose trial ends after the
        // blocking status's time, when there is no anchor or the lease uses a newer entitlement
        // sequence.
        var reopenedByRecovery = BlockingStatus?.Code == "trial-expired" &&
            anchorElapsed is not null && grant.TrialEnd > blockingTime &&
            ((recoveredSeat ?? Lease) is not { } previous ||
            grant.EntitlementSeq > previous.EntitlementSeq);
        // Any other block is lifted only by a lease with a higher license or seat epoch.
        Check(!blocked || grant.LicenseEpoch > licenseEpoch || grant.SeatEpoch > seatEpoch ||
            reopenedByRecovery, "lease-blocked-by-status");
        // Applying a lease clears the recovered seat, the block and both statuses. Epochs take the
        // lease's values, which the stale check above keeps from going down.
        Lease = grant;
        recoveredSeat = null;
        blocked = false;
        LastStatus = null;
        BlockingStatus = null;
        licenseEpoch = grant.LicenseEpoch;
        seatEpoch = grant.SeatEpoch;
        // "lease" means the time was anchored by a fresh send measurement; "retrieved-lease" means
        // it was not.
        return new ExchangeResult(anchorElapsed is null ? "retrieved-lease" : "lease",
            null, anchorElapsed is not null, grant.ServerTime, grant.NotAfter, 0, anchorElapsed ?? 0, null);
    }

    /// <summary>
    /// The trial start never changes. The trial end stays fixed within one entitlement sequence and
    /// may only grow with a higher one. At equal epochs the seat must match, sequence and server
    /// time must not go back, and an equal sequence must be the identical token.
    /// </summary>
    private static void CheckLeaseProgress(VerifiedLease grant, VerifiedLease old)
    {
        Check(grant.TrialStart == old.TrialStart &&
            (grant.EntitlementSeq == old.EntitlementSeq
                ? grant.TrialEnd == old.TrialEnd
                : grant.EntitlementSeq > old.EntitlementSeq &&
                  grant.TrialEnd >= old.TrialEnd), "trial-window-changed");
        Check(!IsStale(grant.LicenseEpoch, grant.SeatEpoch, old.LicenseEpoch, old.SeatEpoch),
            "stale-lease");
        if (grant.LicenseEpoch == old.LicenseEpoch && grant.SeatEpoch == old.SeatEpoch)
        {
            Check(grant.SeatId == old.SeatId && grant.Sequence >= old.Sequence &&
                grant.ServerTime >= old.ServerTime, "stale-lease");
            Check(grant.Sequence != old.Sequence || grant.LeaseJws == old.LeaseJws, "lease-sequence-conflict");
        }
    }

    private bool IsStale(long license, long seat) =>
        IsStale(license, seat, licenseEpoch, seatEpoch);

    /// <summary>
    /// Compares (license, seat) pairs in order: (1,4) against (1,5) is stale, while (2,0) against
    /// (1,5) is not.
    /// </summary>
    private static bool IsStale(long license, long seat, long expectedLicense, long expectedSeat) =>
        license < expectedLicense || (license == expectedLicense && seat < expectedSeat);

    /// <summary>
    /// Start is allowed only with a lease, no block, effectiveNow in [NotBefore, NotAfter) and
    /// before the trial end.
    /// </summary>
    internal bool CanStart(long effectiveNow) =>
        Lease is { } g && !blocked && effectiveNow >= g.NotBefore && effectiveNow < g.NotAfter &&
        effectiveNow < g.TrialEnd;

    private static void Check(bool condition, string code)
    {
        if (!condition) throw new LicensingProtocolException(code);
    }

    /// <summary>
    /// One in-flight operation. The command bytes stay private and only clones leave, and
    /// CommandHash is computed once when the object is built.
    /// </summary>
    internal sealed class Pending(LicensingClient owner, string operation, string requestId,
        string nonce, string? seatId, long seatEpoch, string entitlementHash, byte[] command)
    {
        private readonly byte[] command = command;
        internal LicensingClient Owner { get; } = owner;
        /// <summary>
        /// Challenge ids are compared ordinally; entries are added only by AcceptChallenge.
        /// </summary>
        internal Dictionary<string, AcceptedChallenge> Challenges { get; } = new(StringComparer.Ordinal);
        internal string EntitlementHash { get; } = entitlementHash;
        internal string Operation { get; } = operation;
        internal string RequestId { get; } = requestId;
        internal string Nonce { get; } = nonce;
        internal string? SeatId { get; } = seatId;
        internal long SeatEpoch { get; } = seatEpoch;
        internal string CommandHash { get; } = WireJson.Digest(command);
        internal string EncodedCommand => WireJson.Encode(command);
        internal byte[] GetCommandBytes() => (byte[])command.Clone();
        internal string? LatestChallengeId { get; set; }
    }

    /// <summary>
    /// A verified challenge. FirstCommitSend is set once by MarkCommitSent. When
    /// OriginalSendUnavailable is set, FreshElapsed always returns null for this challenge.
    /// </summary>
    internal sealed class AcceptedChallenge(
        string id,
        string nonce,
        long issued,
        long expires,
        string token,
        string delegation)
    {
        internal string Id { get; } = id;
        internal string Nonce { get; } = nonce;
        internal long Issued { get; } = issued;
        internal long Expires { get; } = expires;
        internal string Token { get; } = token;
        internal string Delegation { get; } = delegation;
        internal long? FirstCommitSend { get; set; }
        internal bool OriginalSendUnavailable { get; set; }
    }
}
