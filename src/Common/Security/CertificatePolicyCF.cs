namespace Mivolin.Common.Security
{
    using System.Net;

    /// <summary>
    /// This class provides a work around for the purposes of using a self signed certificate for https for compact
    /// framework applications.
    /// 
    /// IT MUST BE USED WITH CAUTION
    /// </summary>
    public class CertificatePolicyCF : ICertificatePolicy
    {
        /// <summary>
        /// Both code 0 and the one listed nonzero code still need a valid subject; every other code
        /// is rejected.
        /// </summary>
        public bool CheckValidationResult(ServicePoint sp, System.Security.Cryptography.X509Certificates.X509Certificate cert, WebRequest req, int certProblemNumber)
        {
            if (certProblemNumber != 0 && certProblemNumber != -2146762481)
                return false;

            return CertificateSubjectChecker.IsValidateCertificateSubject(cert.GetName());
        }
    }
}
