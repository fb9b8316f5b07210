/*
 * Accepts a certificate subject string only when its first CN component matches the fixed
 * domain-suffix pattern; a subject with no CN is rejected.
 */
using System.Text.RegularExpressions;

namespace Mivolin.Common.Security
{
    public static class CertificateSubjectChecker
    {
        public static bool IsValidateCertificateSubject(string subject)
        {
            string[] subjectBits = subject.Split(',');
            var reX509 = new Regex(@"(.*?)=(.*)");
            var reValidCN = new Regex(@"^.*?\.mivolin\.com$");
            foreach (var subjectBit in subjectBits)
            {
                if (reX509.IsMatch(subjectBit))
                {
                    Match m = reX509.Match(subjectBit);
                    // The first CN component decides the result and later ones are never examined;
                    // e.g. "O=Shop, CN=till" returns false.
                    if (m.Groups[1].Value.Trim() == "CN")
                    {
                        return reValidCN.IsMatch(m.Groups[2].Value);
                    }
                }
            }
            return false;
        }
    }
}
