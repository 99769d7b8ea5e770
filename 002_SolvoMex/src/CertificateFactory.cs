using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SolvoMex.Global;

/// <summary>
/// The certificates of the HTTPS listener: one root, created once and kept in the data folder (or
/// the one the user put there), and a certificate per host signed by it.
/// </summary>
internal static class CertificateFactory
{
    public static string RootPath => Path.Combine(Predefine.DataDirectory, "RootCA.pfx");

    /// <summary>
    /// A root the user supplies in place of the program's own.
    /// </summary>
    public static string CustomRootPath => Path.Combine(Predefine.DataDirectory, "CustomRootCA.pfx");

    public static bool IsCustomCert { get; private set; }

    private static readonly object rootLock = new();

    private static X509Certificate2? root;

    private static readonly ConcurrentDictionary<string, X509Certificate2> leaves = new(StringComparer.OrdinalIgnoreCase);

    private static X509Certificate2 Root
    {
        get
        {
            lock (rootLock)
            {
                if (root != null) return root;
                if (File.Exists(CustomRootPath))
                {
                    root = X509CertificateLoader.LoadPkcs12FromFile(CustomRootPath, null, X509KeyStorageFlags.Exportable);
                    IsCustomCert = true;
                }
                else if (File.Exists(RootPath))
                    root = X509CertificateLoader.LoadPkcs12FromFile(RootPath, null, X509KeyStorageFlags.Exportable);
                else
                {
                    using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
                    var request = new CertificateRequest("CN=SolvoMex Root", key, HashAlgorithmName.SHA256);
                    request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                    request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
                    request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
                    using var created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
                    var pfx = created.Export(X509ContentType.Pkcs12);
                    Directory.CreateDirectory(Predefine.DataDirectory);
                    File.WriteAllBytes(RootPath, pfx);
                    root = X509CertificateLoader.LoadPkcs12(pfx, null, X509KeyStorageFlags.Exportable);
                }
                RuntimeState.CertIsInstalled = true;
                return root;
            }
        }
    }

    /// <summary>
    /// The certificate for a host name (or address), signed by the root; made once per host.
    /// </summary>
    public static X509Certificate2 GetCertificate(string host) => leaves.GetOrAdd(host, CreateLeaf);

    private static X509Certificate2 CreateLeaf(string host)
    {
        var issuer = Root;
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
        var names = new SubjectAlternativeNameBuilder();
        if (IPAddress.TryParse(host, out var address)) names.AddIpAddress(address); else names.AddDnsName(host);
        request.CertificateExtensions.Add(names.Build());
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
        var serial = RandomNumberGenerator.GetBytes(16);
        serial[0] &= 0x7F;
        var notAfter = DateTimeOffset.UtcNow.AddYears(1);
        if (notAfter > issuer.NotAfter) notAfter = issuer.NotAfter;
        using var signed = request.Create(issuer, DateTimeOffset.UtcNow.AddDays(-1), notAfter, serial);
        using var withKey = signed.CopyWithPrivateKey(key);
        return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
    }

    /// <summary>
    /// The root certificate (DER), for a client to trust.
    /// </summary>
    public static byte[] GetRootCertificate() => Root.RawData;

    /// <summary>
    /// Trusts the root for the current user.
    /// </summary>
    public static void InstallCertificate()
    {
        using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(X509CertificateLoader.LoadCertificate(GetRootCertificate()));
    }
}
