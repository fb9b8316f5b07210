using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ
{
    /// <summary>
    /// APILogger logs all relevant events happening in the API.
    /// </summary>
    public interface IAPILogger
    {
        /// <summary>
        /// The accepted flag lets both accepted and rejected start requests be logged through one
        /// method.
        /// </summary>
        void LogRequest(StartTransactionRequest startTransactionRequest, bool accepted);
        void LogCompletedEvent(Transaction transaction);
        void LogErrorEvent(Error error);
        void LogReceiptEvent(Receipt receipt);
    }
}
