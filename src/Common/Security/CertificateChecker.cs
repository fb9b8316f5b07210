/*
 * Decides whether a TLS server certificate is accepted: any reported SSL policy error rejects it,
 * and otherwise the subject check decides.
 */
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace Mivolin.Common.Security
{
    public static class CertificateChecker
    {
        public static bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (AnyPolicyErrors(sslPolicyErrors))
                return false;

            // Reached only when no policy errors were reported, so the subject name is the only
            // remaining test.
            return CertificateSubjectChecker.IsValidateCertificateSubject(certificate.Subject);
        }

        public static bool AnyPolicyErrors(SslPolicyErrors sslPolicyErrors)
        {
            return (SslPolicyErrors.None != sslPolicyErrors);
        }
    }
}
