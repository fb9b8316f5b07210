using System.Drawing.Printing;

namespace Mivolin.Integ.Domain.Printing
{
    /// <summary>
    /// A specialized Print Document to be used to print Transactions.
    /// </summary>
    [CoverageEx]
	public class TransactionPrintDocument : PrintDocument
	{
        private Receipt _receipt;
        public Receipt Receipt
        {
            get { return _receipt; }
            set { _receipt = value; }
        }
	}
}
