// Stand-in for the VelvaZa licensing service, which cannot be had here. It listens on 127.0.0.1
// over TLS with a self-signed certificate and answers every request as the licensing client treats
// an untrusted reply: an unsigned 503 with an empty body. It never answers 200 and never signs.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace VelvaZa.Stubs;

public sealed class LicensingServer : IDisposable
{
    readonly TcpListener listener = new(IPAddress.Loopback, 0);
    readonly CancellationTokenSource stop = new();

    /// <summary>The self-signed certificate a test client pins.</summary>
    public X509Certificate2 Certificate { get; }
    /// <summary>https://127.0.0.1:port</summary>
    public string Origin { get; }
    /// <summary>Request lines received, such as "POST /lic/licensing/v1/challenge".</summary>
    public List<string> Requests { get; } = [];

    public LicensingServer()
    {
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256);
        var names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(IPAddress.Loopback);
        request.CertificateExtensions.Add(names.Build());
        using var created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(1));
        Certificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null);
        listener.Start();
        Origin = "https://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        _ = Task.Run(AcceptAsync);
    }

    async Task AcceptAsync()
    {
        while (!stop.IsCancellationRequested)
        {
            TcpClient connection;
            try { connection = await listener.AcceptTcpClientAsync(stop.Token); }
            catch (Exception) { return; }
            _ = Task.Run(() => AnswerAsync(connection));
        }
    }

    async Task AnswerAsync(TcpClient connection)
    {
        using (connection)
        using (var tls = new SslStream(connection.GetStream()))
        {
            try
            {
                await tls.AuthenticateAsServerAsync(Certificate);
                // Reads the head and the declared body, then refuses.
                var head = new StringBuilder();
                var one = new byte[1];
                while (!head.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal) && await tls.ReadAsync(one) == 1)
                    head.Append((char)one[0]);
                var lines = head.ToString().Split("\r\n");
                var length = lines.Select(l => l.Split(':', 2)).Where(p => p.Length == 2 && p[0].Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    .Select(p => int.Parse(p[1].Trim())).FirstOrDefault();
                var body = new byte[length];
                await tls.ReadExactlyAsync(body);
                lock (Requests) Requests.Add(string.Join(' ', lines[0].Split(' ').Take(2)));
                await tls.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 503 Service Unavailable\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
            }
            catch (Exception e) when (e is IOException or System.Security.Authentication.AuthenticationException) { }
        }
    }

    public void Dispose() { stop.Cancel(); listener.Stop(); Certificate.Dispose(); }

    public static void Main()
    {
        using var server = new LicensingServer();
        Console.WriteLine(server.Origin);
        Console.WriteLine("SHA-256 " + server.Certificate.GetCertHashString(HashAlgorithmName.SHA256));
        Console.ReadLine();
    }
}
