/*
 * Decides whether a command may start, based on a stored state file. When a start is refused, it
 * runs one challenge-and-commit exchange with the service per call and then decides again. The
 * constructor loads the state and builds a client only when the state, the origin and the pin are
 * all present. Status maps the client's lease and block state onto a LicenseAvailability.
 * ExchangeAsync posts the challenge and then the operation, and Save persists accepted answers.
 * BeginOperationAsync combines a trusted time reading with the lease limits to build a
 * LicensedOperation.
 */
using System.Net.Http.Headers;
using System.Text.Json;

namespace VelvaZa.Licensing;

/// <summary>
/// The installation's licence state under the VelvaZa data folder, turned into a start decision.
/// It talks to the licensing service only through <see cref="LicensingClient"/>, at the origin read
/// from settings and with an issuer pin that no setting supplies; without both no network call is made.
/// </summary>
public sealed class LicensingPolicy
{
    /// <summary>
    /// When set to a non-blank value, it replaces the default folder under LocalApplicationData.
    /// </summary>
    public const string DataDirectoryVariable = "VELVAZA_DATA_DIR";
    /// <summary>The service origin, exactly https://host[:port].</summary>
    public const string OriginVariable = "VELVAZA_LICENSING_ORIGIN";

    /// <summary>
    /// Compact output, used both to read and to write the state file.
    /// </summary>
    static readonly JsonSerializerOptions Json = new() { WriteIndented = false };
    /// <summary>
    /// Full path of state.json; Save writes the sibling ".tmp" file next to it.
    /// </summary>
    readonly string stateFile;
    readonly string? origin;
    /// <summary>
    /// Called for a fresh sample at each point that needs one. Off Windows, ForCurrentUser supplies
    /// default samples.
    /// </summary>
    readonly Func<ClockSample> clock;
    /// <summary>
    /// When set, each HttpClient is created with disposeHandler false, so one handler serves every
    /// exchange.
    /// </summary>
    readonly HttpMessageHandler? handler;
    /// <summary>
    /// Null only when no state file exists; once construction succeeds, a non-null state always has
    /// a Package and a Seed.
    /// </summary>
    readonly StoredLicensingState? state;
    /// <summary>
    /// Null unless the state, the origin and a two-part pin are all present; without it Status
    /// reports StateUnavailable and no exchange runs.
    /// </summary>
    readonly LicensingClient? client;

    /// <summary>Reads the current user's state; a stored package that fails its checks throws the client's protocol error.</summary>
    public static LicensingPolicy ForCurrentUser()
    {
        var data = Environment.GetEnvironmentVariable(DataDirectoryVariable);
        if (string.IsNullOrWhiteSpace(data))
            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VelvaZa");
        // Off Windows no boot identifier is read, so the sample is never trusted. The issuer key is
        // the root of trust and no setting may name it: without it no stored package is trusted.
        return new LicensingPolicy(Path.Combine(data, "Licensing", "state.json"),
            Environment.GetEnvironmentVariable(OriginVariable), null,
            OperatingSystem.IsWindows() ? WindowsLicensingClock.Read : () => default);
    }

    internal LicensingPolicy(string stateFile, string? origin, string? issuerPin, Func<ClockSample> clock,
        HttpMessageHandler? handler = null)
    {
        this.stateFile = stateFile;
        this.origin = string.IsNullOrWhiteSpace(origin) ? null : origin;
        this.clock = clock;
        this.handler = handler;
        // A missing file leaves the state null, which means NoPackage. A file that is not valid
        // JSON, deserializes to null, or lacks Package or Seed throws state-invalid rather than
        // being ignored.
        if (File.Exists(stateFile))
        {
            try { state = JsonSerializer.Deserialize<StoredLicensingState>(File.ReadAllBytes(stateFile), Json); }
            catch (JsonException) { }
            if (state is not { Package: not null, Seed: not null }) throw new LicensingProtocolException("state-invalid");
        }
        // The pin is "keyId:key" split on every colon, so it must contain exactly one colon; the
        // key part must be canonical base64url that decodes to exactly 32 bytes, or Decode throws.
        var pin = issuerPin?.Split(':');
        if (state is null || this.origin is null || pin is not { Length: 2 }) return;
        client = new LicensingClient(this.origin, pin[0], WireJson.Decode(pin[1], 32), state.Package, state.Seed);
        // The client is seeded from the stored state before any status is read from it.
        client.Restore(state);
    }

    public async Task<LicenseStatus> GetCommandStartupStatusAsync(CancellationToken cancellationToken)
    {
        // Cancellation is checked up front, even when no network call would follow.
        cancellationToken.ThrowIfCancellationRequested();
        var status = Status();
        // A refused start with a usable package asks the service once: activation without a lease,
        // renewal with one. Only a verified answer changes the stored state.
        if (status.CanStart || client is null || status.Availability is LicenseAvailability.Revoked or LicenseAvailability.TrialExpired)
            return status;
        // A TaskCanceledException while the caller's token is not cancelled is recorded as a
        // timeout of the 30-second HttpClient limit; a caller cancellation propagates.
        ExchangeResult exchange;
        // An exchange that fails (unreachable, timed out or untrusted) is untrusted and changes nothing.
        try { exchange = await ExchangeAsync(client, cancellationToken).ConfigureAwait(false); }
        catch (HttpRequestException) { exchange = new("untrusted-http", "unreachable"); }
        catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested) { exchange = new("untrusted-http", "timeout"); }
        catch (LicensingProtocolException e) { exchange = new("untrusted-answer", e.Code); }
        // Status is read again, so a state that the exchange saved is reflected; the exchange's
        // code is attached, or its kind when it has no code.
        return Status() with { ExchangeCode = exchange.Code ?? exchange.Kind };
    }

    public async Task<LicensedOperation?> BeginOperationAsync(ReadOnlyMemory<byte> workDigest, CancellationToken cancellationToken)
    {
        // Going through the startup status means this call may itself trigger an exchange.
        var status = await GetCommandStartupStatusAsync(cancellationToken).ConfigureAwait(false);
        // Null when the start is refused, when there is no lease, or when no trusted time is
        // available.
        if (!status.CanStart || client?.Lease is not { } lease || TrustedNow() is not { } now) return null;
        // The limit is the earlier of NotAfter and TrialEnd; for example, NotAfter 1000 and
        // TrialEnd 800 give 800. The delegate looks up completion revocations against a fresh
        // clock sample each time it is called.
        return new LicensedOperation(clock, clock(), now, Math.Min(lease.NotAfter, lease.TrialEnd), workDigest.ToArray(),
            () => state?.CompletionRevocations?.FirstAtOrAfter(clock()));
    }

    /// <summary>
    /// The stored checkpoint is advanced by a fresh sample; null when there is no state, no
    /// checkpoint, or Advance yields none.
    /// </summary>
    long? TrustedNow() => state?.Time?.Advance(clock())?.LastUtc;

    LicenseStatus Status()
    {
        if (state is null) return new(LicenseAvailability.NoPackage);
        if (client is null) return new(LicenseAvailability.StateUnavailable);
        // The baseline is ActivationRequired with the deadline, term and seat limit; each later
        // branch changes only some fields of it.
        var terms = new LicenseStatus(LicenseAvailability.ActivationRequired, client.FirstActivationDeadline)
            { TermSeconds = client.TermSeconds, SeatLimit = WireSignatures.SeatLimit };
        // A block outranks any lease. Unlisted codes, or a missing status, map to
        // RecoveryRequired.
        if (client.State.Blocked)
            return terms with { Availability = client.BlockingStatus?.Code switch
            {
                "license-revoked" or "seat-retired" => LicenseAvailability.Revoked,
                "trial-expired" => LicenseAvailability.TrialExpired,
                _ => LicenseAvailability.RecoveryRequired
            } };
        if (client.Lease is not { } lease) return terms;
        terms = terms with { TrialEnd = lease.TrialEnd, OfflineUntil = lease.NotAfter, IsActivated = true };
        // Without trusted time, a lease is never reported valid.
        if (TrustedNow() is not { } now) return terms with { Availability = LicenseAvailability.TimeUncertain };
        if (client.CanStart(now)) return terms with { Availability = LicenseAvailability.Valid };
        // For example, with TrialEnd 800, a time of 800 gives TrialExpired and 799 gives
        // RenewalRequired.
        return terms with { Availability = now >= lease.TrialEnd ? LicenseAvailability.TrialExpired : LicenseAvailability.RenewalRequired };
    }

    async Task<ExchangeResult> ExchangeAsync(LicensingClient client, CancellationToken cancellationToken)
    {
        var lease = client.Lease;
        // Activation carries no seat; renewal names the lease's seat id and seat epoch.
        var pending = lease is null ? client.Prepare("activate") : client.Prepare("renew", lease.SeatId, lease.SeatEpoch);
        using var http = handler is null ? new HttpClient() : new HttpClient(handler, disposeHandler: false);
        http.Timeout = TimeSpan.FromSeconds(30);
        // The tick before the challenge is sent lets AcceptChallenge receive the elapsed round
        // trip.
        var sent = clock().Tick;
        var (status, body) = await PostAsync(http, "challenge", client.ChallengeRequest(pending), null, cancellationToken).ConfigureAwait(false);
        // An unsigned or failed answer is never trusted and changes nothing.
        if (status != 200) return new ExchangeResult("untrusted-http", $"http-{status}");
        var challenge = client.AcceptChallenge(pending, status, body, clock().Tick - sent);
        var commit = client.CommitRequest(pending, challenge);
        // The commit is checked against the method, origin and path it will be posted to before it
        // is sent.
        client.CheckOutgoing(pending, "POST", client.Origin, WireSignatures.PathPrefix + pending.Operation, commit);
        // This sample is taken before the commit is sent and is the one Save bases the new time
        // checkpoint on.
        var sample = clock();
        client.MarkCommitSent(pending, challenge, sample.Tick);
        (status, body) = await PostAsync(http, pending.Operation, commit, client.BearerToken(pending), cancellationToken).ConfigureAwait(false);
        // The presence of a lease picks the handler. The two take the tick and the trusted time in
        // opposite argument order, and a missing trusted time is passed as 0.
        var result = lease is null
            ? client.BootstrapResponse(pending, status, body, clock().Tick, TrustedNow() ?? 0)
            : client.AcceptResponse(pending, status, body, TrustedNow() ?? 0, clock().Tick);
        // Only these three kinds are persisted; any other answer leaves the file untouched.
        if (result.Kind is "lease" or "retrieved-lease" or "signed-refusal") Save(client, result, sample);
        return result;
    }

    async Task<(int Status, byte[] Body)> PostAsync(HttpClient http, string operation, byte[] body, string? bearer,
        CancellationToken cancellationToken)
    {
        // The URL comes from the field client; ExchangeAsync is only called with that field set.
        using var request = new HttpRequestMessage(HttpMethod.Post, client!.Origin + WireSignatures.PathPrefix + operation)
            { Content = new ByteArrayContent(body) };
        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        if (bearer is not null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
        // A non-success status does not throw; the status and the body go back for the caller to
        // judge.
        using var response = await http.SendAsync(request, cancellationToken).ConfigureAwait(false);
        return ((int)response.StatusCode, await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false));
    }

    void Save(LicensingClient client, ExchangeResult result, ClockSample sample)
    {
        // The fourth element of the client state is not stored.
        var (lease, licenseEpoch, seatEpoch, _) = client.State;
        // The state is non-null here because a client exists only when a state was loaded.
        var next = state! with
        {
            Lease = lease is null ? null : new StoredLease(lease.LeaseJws, lease.DelegationJws),
            Status = client.LastStatus, BlockingStatus = client.BlockingStatus,
            LicenseEpoch = licenseEpoch, SeatEpoch = seatEpoch,
            Time = TimeCheckpoint.FromExchange(sample, result, state!.Time?.LastUtc ?? 0) ?? state.Time,
            EntitlementChain = client.Chain.Length > 0 ? client.Chain : null
        };
        Directory.CreateDirectory(Path.GetDirectoryName(stateFile)!);
        // Writing to a temporary file and then moving it over the target replaces the old state in
        // one step instead of rewriting it in place. An exchange without a new time checkpoint
        // keeps the old one.
        var temporary = stateFile + ".tmp";
        File.WriteAllBytes(temporary, JsonSerializer.SerializeToUtf8Bytes(next, Json));
        File.Move(temporary, stateFile, overwrite: true);
    }
}
