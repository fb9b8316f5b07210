namespace Mivolin.Integ.Domain.Printing
{
    /// <summary>
    /// API for transaction print management
    /// </summary>
    public interface ITransactionPrintManager
    {
        /// <summary>
        /// Print receipt if neccessary. This is controlled by the type of transaction / status
        /// of transaction and the user configuration on whether receipts are printed automatically
        /// when certain transaction amounts are exceeded...
        /// </summary>
        /// <param name="transaction">The transaction to print a receipt for</param>
        void PrintReceiptIfNeccessary(Transaction transaction);
    }
    
}
