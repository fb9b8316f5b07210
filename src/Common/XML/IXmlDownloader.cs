/*
 * Contract for downloading an XML document and reading the values an XPath selects.
 */
using System.Collections.Generic;

namespace Mivolin.Common.XML
{
    public interface IXmlDownloader
    {
        IList<string> DownloadFileForNodeList(string xmlFileToDownlaod, string xpath);
        string DownloadFileForSingleNode(string xmlFileToDownlaod, string xpath);
    }
}
