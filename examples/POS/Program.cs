// The point-of-sale program's part, and no more: it creates the terminal adapter, prints the
// adapter's events to the console and runs the command given.
//   POS.exe purchase AMOUNT [CASHOUT] | refund AMOUNT | preferences   (amounts in cents)
using System;
using System.Reflection;
using Mivolin.Integ;

namespace POS
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The COM printer stand-in takes the place of the printer registered on a real till.
            Assembly.Load("Mivolin.Stubs.COMPrinter");

            var adapter = new TerminalAdapter();
            adapter.ReceiptReturned += receipt => Console.WriteLine("Receipt:" + Environment.NewLine + receipt.Text);
            adapter.TransactionCompleted += transaction => Console.WriteLine("Result: " + transaction.Result + " (transaction " + transaction.ID + ")");
            adapter.ErrorOccurred += error => Console.WriteLine("Error: " + error.ErrorMessage);

            if (args[0] == "purchase")
                adapter.Purchase(long.Parse(args[1]), args.Length > 2 ? long.Parse(args[2]) : 0);
            else if (args[0] == "refund")
                adapter.Refund(long.Parse(args[1]));
            else if (args[0] == "preferences")
                adapter.ShowPreferences();
        }
    }
}
