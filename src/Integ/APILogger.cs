/*
 * Formats transaction requests, completions, errors and receipts as lines stamped with the local
 * time and writes them to the injected Castle logger. Errors go out at error level and everything
 * else at info level.
 */
using System;
using Castle.Core.Logging;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ
{
    /// <summary>
    /// Writes the API's events to the adapter's log.
    /// </summary>
    public class APILogger : IAPILogger
    {
        private readonly ILogger _logger;

        public APILogger(ILogger logger)
        {
            _logger = logger;
        }

        public void LogRequest(StartTransactionRequest startTransactionRequest, bool accepted)
        {
            // The accepted flag is written as the word accepted or rejected at the end of the
            // line, after the amounts and the MID and TID.
            _logger.InfoFormat("{0} {1} request {2} - Amount: {3}, Cashout: {4}, MID: {5}, TID: {6}, {7}", DateTime.Now,
                startTransactionRequest.TransactionType, startTransactionRequest.Transaction.ID,
                startTransactionRequest.TransactionAmount, startTransactionRequest.CashOutAmount,
                startTransactionRequest.Mid, startTransactionRequest.Tid, accepted ? "accepted" : "rejected");
        }

        public void LogCompletedEvent(Transaction transaction)
        {
            _logger.InfoFormat("{0} Transaction {1} completed: {2}", DateTime.Now, transaction.ID, transaction.Result);
        }

        public void LogErrorEvent(Error error)
        {
            // A null StatusCode is formatted as empty text, so the line still reads Error :
            // message.
            _logger.ErrorFormat("{0} Error {1}: {2}", DateTime.Now, error.StatusCode, error.ErrorMessage);
        }

        public void LogReceiptEvent(Receipt receipt)
        {
            // The receipt text starts on its own line, so a multi-line receipt keeps its layout in
            // the log.
            _logger.InfoFormat("{0} Receipt:{1}{2}", DateTime.Now, Environment.NewLine, receipt.Text);
        }
    }
}
