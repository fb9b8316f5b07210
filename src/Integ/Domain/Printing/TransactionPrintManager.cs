using System.Diagnostics.CodeAnalysis;

namespace Mivolin.Integ.Domain.Printing
{
    /// <summary>
    /// Due to the current implementation of the BackgroundWorker, 
    /// this class will receive the same transaction twice.  
    /// Once when the wait for update is stared and once again when
    /// the wait is completed.  This is because a new thread is 
    /// created to listen for completion, however when it completes
    /// a wait is sent once again.
    /// 
    /// When this class receives the transaction, if the transaction
    /// changes it will print the newest receipt and then change
    /// the transaction stored.  
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TransactionPrintManager : ITransactionPrintManager
    {        
        private ITransactionPrinter _transactionPrinter;
        private Receipt _lastPrintedReceipt = null;
        
        public TransactionPrintManager(ITransactionPrinter transactionPrinter)
        {
            _transactionPrinter = transactionPrinter;
        }

        public void PrintReceiptIfNeccessary(Transaction transaction)
        {            
            // A receipt seen twice, as with the repeated update described above, is printed only
            // once.
            if( transaction.NewestReceipt != null && transaction.NewestReceipt != _lastPrintedReceipt)
            {
                _transactionPrinter.PrintReceipt(transaction.NewestReceipt);
            }
            
            // This is stored even when null. A receipt that arrives after a null is therefore
            // printed, even if it matches the one printed before the null.
            _lastPrintedReceipt = transaction.NewestReceipt;
        }        
    }
}
