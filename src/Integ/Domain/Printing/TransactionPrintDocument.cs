using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;

namespace Mivolin.Integ.Domain.Printing
{
    /// <summary>
    /// A specialized Print Document to be used to print Transactions.
    /// </summary>
    [ExcludeFromCodeCoverage]
	public class TransactionPrintDocument : PrintDocument
	{
        /// <summary>
        /// Holder for the receipt this document prints. Set it before printing starts.
        /// </summary>
        private Receipt _receipt;
        public Receipt Receipt
        {
            get { return _receipt; }
            set { _receipt = value; }
        }
	}
}
