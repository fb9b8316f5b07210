/*
 * Severity levels an Error carries; StartTransactionRequestManager chooses between Fatal and
 * Warning.
 */
namespace Mivolin.Integ.Domain
{
    public enum ErrorSeverity
    {
        Warning,
        Fatal,
        AskRetry,
        Retry
    }
}
