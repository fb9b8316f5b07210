/*
 * Maps a transaction response XML document onto a Transaction object through a fixed set of XPath
 * queries. Single values go through AttributeOrNodeValue, which returns an empty string when
 * nothing matches, so absent fields become empty rather than null. Lists come from NodeValues,
 * receipts from GetReceipts, the tip amount is parsed with 0 as the fallback, and ExtraData keeps
 * raw markup.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Mivolin.Integ.Domain
{
    public class TransactionTransformer
    {

        public static Transaction TransformXmlToTransaction(XmlDocument doc)
        {
            var result = new Transaction();
            result.Status = AttributeOrNodeValue(doc, "//transaction/@status");
            result.ID = AttributeOrNodeValue(doc, "//transaction/@id");
            // Text and options are read independently; with no question element the Question gets
            // an empty text and an empty option list.
            result.Question = new Question(AttributeOrNodeValue(doc, "//question/@text"),
                                           NodeValues(doc, "//question/option/@value"));
            result.TerminalMessages = NodeValues(doc, "//message/@text");
            result.Receipts = GetReceipts(doc);
            result.CardType = AttributeOrNodeValue(doc, "//card/type");
            result.AuthorisationCode = AttributeOrNodeValue(doc, "//authorisation-code");
            result.EasyclaimTransactionID = AttributeOrNodeValue(doc, "//easyclaim-transaction-id");
            result.ReferenceNumber = AttributeOrNodeValue(doc, "//transaction-reference");
            result.Result = AttributeOrNodeValue(doc, "//result");
            result.TipAmount = AttributeOrNodeValueAsInteger(doc, "//tip-amount");
            result.TipCompletionReference = AttributeOrNodeValue(doc, "//tip-completion-reference");
            result.CompletionReference = AttributeOrNodeValue(doc, "//completion-reference");
            // Inner markup, not plain text, so nested elements under extra-data are kept intact.
            result.ExtraData = GetInnerXML(doc, "//extra-data");
            return result;
        }

        private static List<Receipt> GetReceipts(XmlDocument doc)
        {
            var result = new List<Receipt>();
            XmlNodeList nl = doc.SelectNodes("//receipts/receipt");
            if (nl == null) return result;
            foreach (XmlNode node in nl)
            {
                var receipt = new Receipt();
                receipt.Text = node.InnerText;
                // Only the exact string "true" counts (true.ToString() is "True", lowered here);
                // each receipt element must carry this attribute, otherwise the indexer returns
                // null and the Value access throws.
                receipt.SignatureRequired =
                    node.Attributes["signature-required"].Value == true.ToString().ToLower();
                result.Add(receipt);
            }
            return result;
        }

        private static List<string> NodeValues(XmlDocument doc, string xpath)
        {
            var result = new List<string>();
            XmlNodeList nl = doc.SelectNodes(xpath);
            if (nl == null) return result;
            foreach (XmlNode node in nl)
            {
                // Value is used here, so these XPaths select attributes; matched elements would
                // add null entries.
                result.Add(node.Value);
            }
            return result;
        }

        public static string AttributeOrNodeValue(XmlDocument doc, string xpath)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node == null) return string.Empty;
            // InnerText gives an attribute's value or an element's concatenated text, so the same
            // method serves both XPath forms.
            return node.InnerText;
        }

        public static int AttributeOrNodeValueAsInteger(XmlDocument doc, string xpath)
        {
            var result = 0;
            string valueString = AttributeOrNodeValue(doc, xpath);
            try
            {
                // Empty or missing maps to 0; a non-integer such as "12.5" or an out-of-range
                // number makes Convert.ToInt32 throw, and the empty catch leaves result at 0.
                if (string.IsNullOrEmpty(valueString))
                    valueString = "0";
                result = Convert.ToInt32(valueString);
            }
            catch
            {
            }
            return result;
        }

        public static string GetInnerXML(XmlDocument doc, string xpath)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node == null) return string.Empty;
            return node.InnerXml;
        }
    }
}
