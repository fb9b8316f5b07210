/*
 * Unit tests for shared helpers: certificate checks, file copying, XPath reads from XML files and
 * a trivial method call. Each test builds its own input, either the fixed certificate or files
 * under the temp folder, and calls the helper directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Mivolin.Common.IO;
using Mivolin.Common.Security;
using Mivolin.Common.XML;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    public class CommonTests
    {
        // A self-signed certificate for "O=Mivolin, CN=pos.mivolin.com".
        private static readonly X509Certificate MivolinCertificate = new X509Certificate(Convert.FromBase64String(
            "MIICNDCCAZ2gAwIBAgIUH1e1DtfAYUb+hFLDcemxwGMRdYIwDQYJKoZIhvcNAQELBQAwLDEQMA4GA1UECgwHTWl2b2xpbjEYMBYGA1UEAwwPcG9zLm1pdm9saW4uY29tMB4XDTI2MTIxMzE0MDU1OVoXDTM2MTIxMDE0MDU1OVowLDEQMA4GA1UECgwHTWl2b2xpbjEYMBYGA1UEAwwPcG9zLm1pdm9saW4uY29tMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDT6CnMB1Aejps76doaw4pjt9sN7/VdgYRLnOREuWaNBdybdxZxhyLoZces6/Bi8eRxXPNlWFIoCB56Yb4TYY4akv0RBhZUBoKTkBuFw4QAwIXYumKBRCma8NdlCinYEFKrxW4T5B/VRuDA0a/ac5vP2pfwEJKXVHO9Ak70k3ZgFQIDAQABo1MwUTAdBgNVHQ4EFgQU4WmHXxNIvzuW5X9d8WypgfG8tCAwHwYDVR0jBBgwFoAU4WmHXxNIvzuW5X9d8WypgfG8tCAwDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOBgQArfAZszn2Ci6qrP9JQeNlFBXWZgkeImIlsiFyQca6+LfhKAzm/DUB1XXcn5RkIqNbI4mmVnD/gRgP5ZNtKE2N29gq5ZZPDteuX+SFG24YqhR27O4X5Qguf/Bs3bRdZAF5UTLj4K8rd3Ers7OjS8UfQS06VETHyaQNZ4iSXhRDTMQ=="));

        [Fact]
        public void CertificateChecker_PassesOnlyMivolinSubjectsWithoutPolicyErrors()
        {
            Assert.True(CertificateChecker.ValidateCertificate(null, MivolinCertificate, null, SslPolicyErrors.None));
            Assert.False(CertificateChecker.ValidateCertificate(null, MivolinCertificate, null, SslPolicyErrors.RemoteCertificateNameMismatch));
            Assert.False(CertificateSubjectChecker.IsValidateCertificateSubject("O=Mivolin, CN=pos.mivolin.com.example.org"));
            Assert.False(CertificateSubjectChecker.IsValidateCertificateSubject("O=pos.mivolin.com"));
        }

        [Fact]
        public void CertificatePolicies_AcceptNoProblemOrAMivolinNameMismatch()
        {
            // The CF policies take raw numeric problem codes. In the Security policy, 0 and the
            // first nonzero code pass and the second fails. The Network policy is checked only
            // with the two nonzero codes, with the same outcome.
            var security = new Mivolin.Common.Security.CertificatePolicyCF();
            var network = new Mivolin.Common.Network.CertificatePolicyCF();
            Assert.True(security.CheckValidationResult(null, MivolinCertificate, null, 0));
            Assert.True(security.CheckValidationResult(null, MivolinCertificate, null, -2146762481));
            Assert.False(security.CheckValidationResult(null, MivolinCertificate, null, -2146762495));
            Assert.True(network.CheckValidationResult(null, MivolinCertificate, null, -2146762481));
            Assert.False(network.CheckValidationResult(null, MivolinCertificate, null, -2146762495));
        }

        [Fact]
        public void Copier_CopiesTreesAndListedFilesIntoNewFolders()
        {
            // A fresh GUID-named folder keeps runs from seeing each other's files.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "src", "sub"));
            File.WriteAllText(Path.Combine(root, "src", "a.txt"), "a");
            File.WriteAllText(Path.Combine(root, "src", "sub", "b.txt"), "b");
            var copier = new Copier();

            copier.CopyDirectory(Path.Combine(root, "src"), Path.Combine(root, "tree"));
            // The list names a file that does not exist; the test expects it to be skipped without
            // an exception, leaving only a.txt in the new folder.
            copier.CopyFiles(new List<string> { "a.txt", "missing.txt" }, Path.Combine(root, "src"), Path.Combine(root, "listed"));

            Assert.Equal("b", File.ReadAllText(Path.Combine(root, "tree", "sub", "b.txt")));
            Assert.Equal(new[] { Path.Combine(root, "listed", "a.txt") }, Directory.GetFiles(Path.Combine(root, "listed")));
        }

        [Fact]
        public void XmlDownloader_ReadsNodeListAndSingleNodeByXPath()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<reports><report name=\"Summary\"/><report name=\"Detail\"/></reports>");
            var downloader = new XmlDownloader();

            // The node-list call gets a file URI and the single-node call gets a plain path, so
            // both kinds of location are covered. report[2] picks the second element, Detail.
            Assert.Equal(new[] { "Summary", "Detail" }, downloader.DownloadFileForNodeList(new Uri(file).AbsoluteUri, "//report/@name"));
            Assert.Equal("Detail", downloader.DownloadFileForSingleNode(file, "//report[2]/@name"));
        }

        [Fact]
        public void ExtraObject_TestMethodSucceeds()
        {
            Assert.Equal("Success", new ExtraObject().TestMethod());
        }
    }
}
