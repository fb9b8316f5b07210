/*
 * Contract for fetching and parsing an XML document from a URL.
 */
using System.Xml;

namespace Mivolin.Common.Network
{
    public interface IFileDownloader
    {
        XmlDocument DownloadXMLDocument(string url);
    }
}
