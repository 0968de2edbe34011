/*
 * Tests the licensing client and policy. With no usable state, start and operations are refused
 * with a code. A failed exchange leaves the stored state byte-for-byte unchanged. Environment
 * settings alone do not make the stored state load. Bad packages, entitlements and origins are
 * rejected, worker denial codes map onto LicenseDeniedException, and WireJson parses strictly. A
 * fixed Ed25519 issuer key signs entitlements, Package wraps one into a package, and StateFile
 * stores it as state under the temp directory. LicensingServer runs locally and records each
 * request it receives.
 */
using System.Text;
using System.Text.Json;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using VelvaZa.Stubs;

namespace VelvaZa.Licensing.Tests;

public sealed class LicensingTests : IDisposable
{
    readonly string _dir = Directory.CreateTempSubdirectory("velvaza-licensing-").FullName;
    public void Dispose() => Directory.Delete(_dir, true);

    // A test issuer whose key only this test pins; it signs an entitlement, never a lease.
    static readonly Ed25519PrivateKeyParameters Issuer = new(new byte[32].Select((_, i) => (byte)(i + 1)).ToArray(), 0);
    static readonly byte[] IssuerPublic = Issuer.GeneratePublicKey().GetEncoded();
    /// <summary>
    /// Policies pin the issuer as "kid:encoded public key", with the kid being the WireJson digest
    /// of the public key.
    /// </summary>
    static readonly string IssuerKid = WireJson.Digest(IssuerPublic);
    /// <summary>
    /// One fixed clock sample is handed to every policy, so time checks see the same moment in each
    /// test.
    /// </summary>
    static readonly ClockSample Clock = new(Guid.NewGuid(), 1000, 1_800_000_000);

    static string Entitlement()
    {
        var payload = WireJson.Object(("schema_version", 1), ("iss", "velvaza-issuer"), ("aud", "velvaza-verifier"),
            ("product", "velvaza"), ("environment", "demo"), ("license_id", Guid.NewGuid().ToString("D")),
            ("entitlement_id", Guid.NewGuid().ToString("D")), ("delivery_id", Guid.NewGuid().ToString("D")),
            ("customer_alias", "test"), ("issued_at", 1_700_000_000L), ("activation_not_after", 1_900_000_000L),
            ("policy_id", "demo-10d-3seat-v1"), ("trial_duration_seconds", 864_000L), ("seat_limit", 3),
            ("offline_limit_seconds", 259_200L), ("completion_grace_seconds", 7_200L), ("access_scope", "full-product"));
        // Compact signed form: encoded header, a dot, and the encoded payload. The signature is
        // made over the ASCII bytes of that string and appended after a second dot.
        var unsigned = WireJson.Encode(WireJson.Emit(WireJson.Object(("alg", "Ed25519"), ("kid", IssuerKid), ("typ", "velvaza-entitlement-v1"))))
            + "." + WireJson.Encode(WireJson.Emit(payload));
        var signer = new Ed25519Signer();
        signer.Init(true, Issuer);
        var bytes = Encoding.ASCII.GetBytes(unsigned);
        signer.BlockUpdate(bytes, 0, bytes.Length);
        return unsigned + "." + WireJson.Encode(signer.GenerateSignature());
    }

    /// <summary>
    /// The version defaults to 1, and a fresh signed entitlement is made unless one is passed in.
    /// </summary>
    static byte[] Package(int version = 1, string? entitlement = null) => WireJson.Emit(WireJson.Object(("package_version", version),
        ("entitlement_jws", entitlement ?? Entitlement()), ("activation_token", WireJson.Encode(new byte[32]))));

    string StateFile(byte[] package)
    {
        var file = Path.Combine(_dir, "Licensing", "state.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        // Stores state schema 1 with the package and a new installation seed, as JSON, at the path
        // the policy is then given.
        File.WriteAllBytes(file, JsonSerializer.SerializeToUtf8Bytes(new StoredLicensingState(1, package, LicensingClient.CreateInstallationSeed())));
        return file;
    }

    [Fact]
    public async Task WithoutALicenceStartAndOperationsAreRefused()
    {
        // The state file does not exist, so start is refused with license-missing and no operation
        // can begin.
        var policy = new LicensingPolicy(Path.Combine(_dir, "none.json"), null, null, () => Clock);
        var status = await policy.GetCommandStartupStatusAsync(default);
        Assert.False(status.CanStart);
        Assert.Equal("license-missing", status.DenialCode);
        Assert.Null(await policy.BeginOperationAsync(new byte[32], default));
        // Off Windows the gate itself checks nothing, as its code says.
        if (!OperatingSystem.IsWindows()) Assert.Null(await DesktopLicenseGate.CheckCommandAsync(false, TextWriter.Null));
    }

    [Fact]
    public async Task AnExchangeWithTheStandInServerChangesNothing()
    {
        using var server = new LicensingServer();
        var file = StateFile(Package());
        var before = File.ReadAllBytes(file);
        // The handler accepts only the server's own certificate, matched by thumbprint, so the TLS
        // exchange gets through. The server then answers the challenge with 503.
        var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, cert, _, _) => cert?.Thumbprint == server.Certificate.Thumbprint };
        var policy = new LicensingPolicy(file, server.Origin, IssuerKid + ":" + WireJson.Encode(IssuerPublic), () => Clock, handler);
        var status = await policy.GetCommandStartupStatusAsync(default);
        Assert.Equal(LicenseAvailability.ActivationRequired, status.Availability);
        Assert.Equal("http-503", status.ExchangeCode);
        Assert.Equal("license-missing", status.DenialCode);
        Assert.Equal(["POST /lic/licensing/v1/challenge"], server.Requests);
        // The failed exchange wrote nothing: the state file is byte-identical.
        Assert.Equal(before, File.ReadAllBytes(file));
        Assert.Null(await policy.BeginOperationAsync(new byte[32], default));
    }

    [Fact]
    public async Task NoSettingNamesTheTrustedIssuer()
    {
        using var server = new LicensingServer();
        StateFile(Package());
        // Saves the three variables so that the finally block can restore them.
        string?[] saved = [.. new[] { "VELVAZA_DATA_DIR", "VELVAZA_LICENSING_ORIGIN", "VELVAZA_LICENSING_ISSUER" }.Select(Environment.GetEnvironmentVariable)];
        Environment.SetEnvironmentVariable("VELVAZA_DATA_DIR", _dir);
        Environment.SetEnvironmentVariable("VELVAZA_LICENSING_ORIGIN", server.Origin);
        Environment.SetEnvironmentVariable("VELVAZA_LICENSING_ISSUER", IssuerKid + ":" + WireJson.Encode(IssuerPublic));
        try
        {
            // Even with origin and issuer supplied through the environment, the state is reported
            // unavailable and no request is sent.
            var status = await LicensingPolicy.ForCurrentUser().GetCommandStartupStatusAsync(default);
            Assert.Equal(LicenseAvailability.StateUnavailable, status.Availability);
            Assert.Equal("license-state-unavailable", status.DenialCode);
            Assert.Empty(server.Requests);
        }
        finally
        {
            Environment.SetEnvironmentVariable("VELVAZA_DATA_DIR", saved[0]);
            Environment.SetEnvironmentVariable("VELVAZA_LICENSING_ORIGIN", saved[1]);
            Environment.SetEnvironmentVariable("VELVAZA_LICENSING_ISSUER", saved[2]);
        }
    }

    [Fact]
    public async Task AFailedExchangeOrADamagedStateRefusesWithACode()
    {
        using var server = new LicensingServer();
        var file = StateFile(Package());
        var before = File.ReadAllBytes(file);
        // The stand-in's self-signed certificate is not trusted here, so the exchange cannot be made.
        var policy = new LicensingPolicy(file, server.Origin, IssuerKid + ":" + WireJson.Encode(IssuerPublic), () => Clock);
        var status = await policy.GetCommandStartupStatusAsync(default);
        Assert.Equal(LicenseAvailability.ActivationRequired, status.Availability);
        Assert.Equal("unreachable", status.ExchangeCode);
        Assert.Equal(before, File.ReadAllBytes(file));
        // Each of the three damaged contents makes the policy constructor throw state-invalid.
        foreach (var damaged in new[] { "not json", "{}", "null" })
        {
            File.WriteAllText(file, damaged);
            Assert.Equal("state-invalid", Assert.Throws<LicensingProtocolException>(() => new LicensingPolicy(file, server.Origin,
                IssuerKid + ":" + WireJson.Encode(IssuerPublic), () => Clock)).Code);
        }
    }

    [Fact]
    public void MalformedOrNewerPackagesAreRefused()
    {
        byte[] seed = LicensingClient.CreateInstallationSeed();
        LicensingProtocolException Refusal(byte[] package) => Assert.Throws<LicensingProtocolException>(
            () => new LicensingClient("https://127.0.0.1:1", IssuerKid, IssuerPublic, package, seed));
        // A package with only a version, and text that is not JSON, are both package-invalid.
        // Version 3 asks for an update instead.
        Assert.Equal("package-invalid", Refusal(Encoding.UTF8.GetBytes("{\"package_version\":1}")).Code);
        Assert.Equal("package-invalid", Refusal(Encoding.UTF8.GetBytes("not json")).Code);
        Assert.Equal("package-needs-update", Refusal(Package(3)).Code);
        var tampered = Entitlement();
        // Swaps one signature character between A and B, keeping the last one, so the
        // entitlement's signature no longer verifies.
        Assert.Equal("entitlement-invalid", Refusal(Package(entitlement: tampered[..^2] + (tampered[^2] == 'A' ? "B" : "A") + tampered[^1])).Code);
        // A plain-http origin is refused before any package check.
        Assert.Equal("invalid-trusted-origin", Assert.Throws<LicensingProtocolException>(
            () => new LicensingClient("http://127.0.0.1:1", IssuerKid, IssuerPublic, Package(), seed)).Code);
        // A stored package that fails its checks makes the policy itself refuse to open.
        Assert.Throws<LicensingProtocolException>(() => new LicensingPolicy(StateFile(Package(3)), "https://127.0.0.1:1",
            IssuerKid + ":" + WireJson.Encode(IssuerPublic), () => Clock));
    }

    [Fact]
    public void WorkerDenialCodesMapToTheException()
    {
        foreach (var code in new[] { "license-missing", "license-revoked", "license-trial-expired", "license-state-unavailable" })
            Assert.Equal(code, LicenseDeniedException.FromWorkerCode(code)!.Code);
        // Unknown and empty codes map to null, not to an exception.
        Assert.Null(LicenseDeniedException.FromWorkerCode("license-unknown"));
        Assert.Null(LicenseDeniedException.FromWorkerCode(""));
    }

    [Fact]
    public void WireJsonIsStrict()
    {
        // Emit writes keys sorted, so a precedes b even though b was given first, and keeps null
        // inside arrays.
        Assert.Equal("{\"a\":[1,null],\"b\":\"x\"}", Encoding.UTF8.GetString(WireJson.Emit(WireJson.Object(("b", "x"), ("a", new object?[] { 1, null })))));
        var element = WireJson.Parse(Encoding.UTF8.GetBytes("{\"n\":5,\"s\":\"v\"}"));
        // Fields takes the expected names separated by spaces. Listing only "s" throws, because
        // the unlisted n is present.
        WireJson.Fields(element, "s n");
        Assert.Throws<LicensingProtocolException>(() => WireJson.Fields(element, "s"));
        // Number enforces its minimum (5 < 6), and String refuses a numeric value.
        Assert.Throws<LicensingProtocolException>(() => WireJson.Number(element, "n", min: 6));
        Assert.Throws<LicensingProtocolException>(() => WireJson.String(element, "n"));
        // Decode checks the decoded length: the padded text is refused even with length 1, and 31
        // bytes fail where 32 are required.
        Assert.Throws<LicensingProtocolException>(() => WireJson.Decode("AA==", 1));
        Assert.Throws<LicensingProtocolException>(() => WireJson.Decode(WireJson.Encode(new byte[31]), 32));
        Assert.True(WireJson.IsUuid(Guid.NewGuid().ToString("D")));
        // Only the lower-case D form of a UUID is accepted; the upper-case form is refused.
        Assert.False(WireJson.IsUuid(Guid.NewGuid().ToString("D").ToUpperInvariant()));
    }
}
