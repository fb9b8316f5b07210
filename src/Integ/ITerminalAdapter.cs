namespace Mivolin.Integ
{
    using Domain;

    public delegate void ReceiptEventHandler(Receipt receipt);

    /// <summary>
    /// What the desktop application calls to run transactions on the terminal.
    /// </summary>
    public interface ITerminalAdapter
    {
        /// <summary>
        /// Raised with each new receipt of a transaction.
        /// </summary>
        event ReceiptEventHandler ReceiptReturned;
    }
}
