using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// The server certificate check for the launcher's HTTPS requests.
/// </summary>
public static class CertificateValidator
{
    /// <summary>
    /// Accepts a certificate only when the platform found no policy error.
    /// </summary>
    public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    public static bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return ValidateServerCertificate(sender, certificate, chain, sslPolicyErrors);
    }
}
