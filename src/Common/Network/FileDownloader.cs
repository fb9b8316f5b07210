/*
 * Fetches and parses an XML document from a URL in a single XmlDocument.Load call.
 */
using System.Xml;

namespace Mivolin.Common.Network
{
    public class FileDownloader : IFileDownloader
    {
        public XmlDocument DownloadXMLDocument(string url)
        {
            var doc = new XmlDocument();
            doc.Load(url);
            return doc;
        }
    }
}
