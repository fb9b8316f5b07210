using System.Diagnostics.CodeAnalysis;

namespace Mivolin.Integ.Domain.Printing
{
	/// <summary>
	/// This class is used for stating where the printing information
	/// was to go
	/// </summary>
    [ExcludeFromCodeCoverage]
	public class TransactionPrinterToVoid : ITransactionPrinter
	{
        /// <summary>
        /// Accepts and discards every receipt, null included, where no receipt output is wanted.
        /// </summary>
        public void PrintReceipt(Receipt receipt)
        {
		    // Does Nothing
        }
	}
}
