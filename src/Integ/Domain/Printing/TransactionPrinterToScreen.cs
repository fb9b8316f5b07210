/*
 * Shows each receipt in its own modal dialog on a new thread, so PrintReceipt returns without
 * waiting.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Threading;

namespace Mivolin.Integ.Domain.Printing
{
    [ExcludeFromCodeCoverage]
    public class TransactionPrinterToScreen : ITransactionPrinter
	{        
        int _receiptCount = 0;
        
        public void PrintReceipt(Receipt receipt)
        {
            Thread thread = new Thread( ShowReceiptScreen );

            // The dialog title reads this counter when the thread runs rather than at this point,
            // so the number shown is the count at display time.
            _receiptCount++;
            thread.Start(receipt);
        }

        private void ShowReceiptScreen(object receipt)
        {
            ReceiptPrinterToScreen receiptPrinter = new ReceiptPrinterToScreen(FormatReceipt(((Receipt)receipt).Text));
            receiptPrinter.Text = "Receipt: " + _receiptCount;
            receiptPrinter.ShowDialog();
        }

        private string FormatReceipt( string receipt )
        {
            // Converts bare line feeds so the multiline TextBox breaks lines on Windows.
            return receipt.Replace("\n", Environment.NewLine);
        }
	}
}
