/*
 * Describes one failure: its message, server status code, severity and HTTP or network status. The
 * one-argument constructor marks the transaction as already started.
 */
using System.Net;

namespace Mivolin.Integ.Domain
{
    public class Error
    {
        public Error(string message) : this(message, true) { }

        public Error(string message, bool transactionStarted)
        {
            ErrorMessage = message;
            TransactionStarted = transactionStarted;
        }

        public string ErrorMessage { get; set; }
        public string StatusCode { get; set; }
        public ErrorSeverity Severity { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
        public WebExceptionStatus WebExceptionStatusCode { get; set; }
        public bool TransactionStarted { get; set; }
    }
}
