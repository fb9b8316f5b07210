/*
 * Contract for printing a receipt; TerminalAdapter picks the implementation from the configured
 * printer type.
 */
namespace Mivolin.Integ.Domain.Printing
{
    public interface ITransactionPrinter
    {
        void PrintReceipt(Receipt receipt);
    }
}
