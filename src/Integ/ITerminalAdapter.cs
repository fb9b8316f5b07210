namespace Mivolin.Integ
{
    using System.Runtime.InteropServices;
    using Domain;

    public delegate void ReceiptEventHandler(Receipt receipt);
    public delegate void TransactionEventHandler(Transaction transaction);
    public delegate void ErrorEventHandler(Error error);

    /// <summary>
    /// What the desktop application calls to run transactions on the terminal. This fixed GUID is
    /// the interface's identity to COM clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("0E0B7A3C-5D3F-4C1E-9A52-6F1B2D7C8E41")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITerminalAdapter
    {
        /// <summary>
        /// Raised with each new receipt of a transaction.
        /// </summary>
        event ReceiptEventHandler ReceiptReturned;
        event TransactionEventHandler TransactionCompleted;
        event ErrorEventHandler ErrorOccurred;

        /// <summary>
        /// Runs a purchase in the transaction window; amounts are in cents.
        /// </summary>
        void Purchase(long amount, long cashOut);
        void Refund(long amount);
        void ShowPreferences();
    }
}
