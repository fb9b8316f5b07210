/*
 * Polls the server for a transaction's current state. It sends a bodiless GET to transactions/{ID}
 * and turns the returned XML into a TransactionResponse.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    using System.Net;
    using Requests;
    using Responses;
    using Utilities;

    public class UpdateRequestManager : RequestManager, IUpdateRequestManager
    {
        public UpdateRequestManager(IMivolinConfigurationProvider config) : base(config) { }

        protected override Response SendRequest(Request request)
        {
            var doc = Send("GET", "transactions/" + request.Transaction.ID, null);
            return new TransactionResponse { Transaction = TransactionTransformer.TransformXmlToTransaction(doc) };
        }

        /// <summary>
        /// An unreachable server is retried, a server fault is put to the user, anything else is
        /// fatal.
        /// </summary>
        protected override ErrorSeverity SeverityOf(WebException exception, HttpWebResponse response)
        {
            if (response == null)
                return ErrorSeverity.Retry;
            // For example, a 503 gives AskRetry and a 404 gives Fatal.
            return (int)response.StatusCode >= 500 ? ErrorSeverity.AskRetry : ErrorSeverity.Fatal;
        }
    }
}
