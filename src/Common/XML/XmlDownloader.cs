/*
 * Implements IXmlDownloader by fetching a document through an IFileDownloader and reading the
 * values of the nodes an XPath selects. The downloader defaults to a FileDownloader and can be
 * replaced through the write-only property, for example in tests.
 */
using System.Collections.Generic;
using System.Xml;
using Mivolin.Common.Network;

namespace Mivolin.Common.XML
{
    public class XmlDownloader : IXmlDownloader
    {
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once ConvertToAutoProperty
        // ReSharper disable once PropertyCanBeMadeInitOnly.Global
        public IFileDownloader FileDownloader { set { _fileDownloader = value; } }

        private IFileDownloader _fileDownloader = new FileDownloader();

        public IList<string> DownloadFileForNodeList(string xmlFileToDownlaod, string xpath)
        {
            IList<string> dataInNode = new List<string>();

            XmlDocument xmlDoc = _fileDownloader.DownloadXMLDocument(xmlFileToDownlaod);
            XmlNodeList xmlNodeList = xmlDoc.SelectNodes(xpath);
            if (xmlNodeList != null)
            {
                foreach (XmlNode node in xmlNodeList)
                {
                    // XmlNode.Value holds text only for attribute and text nodes and is null for
                    // elements, so the XPath should select attributes or text().
                    dataInNode.Add(node.Value);
                }
            }
            return dataInNode;
        }

        /// <summary>
        /// return the single value node
        /// </summary>
        /// <param name="xmlFileToDownlaod"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public string DownloadFileForSingleNode(string xmlFileToDownlaod, string xpath)
        {
            XmlDocument xmlDoc = _fileDownloader.DownloadXMLDocument(xmlFileToDownlaod);
            XmlNode node = xmlDoc.SelectSingleNode(xpath);

            // Null means either that nothing matched or that the match was an element, whose Value
            // is null.
            return node == null ? null : node.Value;
        }
    }
}
