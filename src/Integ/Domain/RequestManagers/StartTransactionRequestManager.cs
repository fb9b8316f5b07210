/*
 * Starts a transaction by posting its ID, type, amounts, POS name and receipt options as form
 * fields to the transactions path, and grades how severe a failed start is. It also reports
 * whether the configured printer type is Terminal.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    using System.Net;
    using Requests;
    using Responses;
    using Utilities;

    public class StartTransactionRequestManager : RequestManager, IStartTransactionRequestManager
    {
        public StartTransactionRequestManager(IMivolinConfigurationProvider config) : base(config) { }

        public bool IsPrintingOnTerminalSetInConfig()
        {
            // This is an exact, case-sensitive match, so terminal, an empty value or a null value
            // all count as not printing on the terminal.
            return _config.PrinterType == "Terminal";
        }

        protected override Response SendRequest(Request request)
        {
            // The booleans are lower-cased because bool.ToString gives True or False, so the
            // server receives true or false.
            var start = (StartTransactionRequest)request;
            Send("POST", "transactions", Form(
                "id", start.Transaction.ID,
                "type", start.TransactionType,
                "amount", start.TransactionAmount.ToString(),
                "cashout", start.CashOutAmount.ToString(),
                "pos-name", _config.PosName,
                "integrated-receipt", start.IntegratedReceipt.ToString().ToLower(),
                "receipt-events", start.IsListeningForReceiptEvents.ToString().ToLower()));
            return new Response();
        }

        /// <summary>
        /// A refused or unreachable start is fatal; one that was sent but not answered may have
        /// begun, so the updates find out.
        /// </summary>
        protected override ErrorSeverity SeverityOf(WebException exception, HttpWebResponse response)
        {
            // A failed connection or name lookup means the request never reached the server, so no
            // transaction can have begun.
            bool notSent = exception.Status == WebExceptionStatus.ConnectFailure
                           || exception.Status == WebExceptionStatus.NameResolutionFailure;
            // Example: a timeout with no response gives Warning, while a 500 answer with a
            // response, or a refused connection, gives Fatal.
            return response != null || notSent ? ErrorSeverity.Fatal : ErrorSeverity.Warning;
        }
    }
}
