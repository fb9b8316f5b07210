/*
 * Provides RegistrySettings, the base for tests that need the real registry, and uses it to run a
 * refund end to end through TerminalAdapter. The base constructor saves seven registry values and
 * points three of them at StandIn.Url, merchant 300 and terminal 400. xUnit calls Dispose after
 * each test, which writes all seven back. The refund test captures console output and the
 * adapter's events, then checks the result, the receipt, the COM printer output and the log file.
 */
using System;
using System.IO;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Stubs;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    /// <summary>
    /// Runs the adapter as the point-of-sale program does, with its settings in the registry
    /// pointed at the stand-in, and puts the settings back afterwards.
    /// </summary>
    [Collection("Registry and container")]
    public abstract class RegistrySettings : IDisposable
    {
        protected readonly RegistryConfigurationProvider _config = new RegistryConfigurationProvider();
        private readonly string[] _saved;

        protected RegistrySettings()
        {
            // Dispose reads these back by index, so a new saved setting must take the same
            // position in both places.
            _saved = new[] { _config.IntegrationServerBaseURL, _config.DefaultMerchantID, _config.DefaultTerminalID, _config.PrinterType, _config.TerminalKey, _config.PosName, _config.LogFileUploadUrl };
            _config.IntegrationServerBaseURL = StandIn.Url;
            _config.DefaultMerchantID = "300";
            _config.DefaultTerminalID = "400";
        }

        public void Dispose()
        {
            _config.IntegrationServerBaseURL = _saved[0];
            _config.DefaultMerchantID = _saved[1];
            _config.DefaultTerminalID = _saved[2];
            _config.PrinterType = _saved[3];
            _config.TerminalKey = _saved[4];
            _config.PosName = _saved[5];
            _config.LogFileUploadUrl = _saved[6];
        }
    }

    public class TerminalAdapterTests : RegistrySettings
    {
        [Fact]
        public void Refund_RunsInTheWindowAndHandsReceiptResultAndLogToThePosAndTheComPrinter()
        {
            _config.PrinterType = "COM";
            var printed = new StringWriter();
            Console.SetOut(printed);
            // Referencing the printer type makes sure its assembly is loaded before the adapter is
            // created.
            typeof(MivolinTerminalCOMPrinter).ToString();
            var adapter = new TerminalAdapter();
            Receipt receipt = null;
            Transaction completed = null;
            adapter.ReceiptReturned += r => receipt = r;
            adapter.TransactionCompleted += t => completed = t;

            // The assertions follow directly, so they rely on Refund returning only after both
            // events have fired.
            adapter.Refund(700);

            Assert.Equal("APPROVED", completed.Result);
            // The amount 700 appears on the receipt as $7.00.
            Assert.Equal("REFUND\nAmount: $7.00\nAPPROVED", receipt.Text);
            Assert.Contains("[COM printer]" + Environment.NewLine + receipt.Text, printed.ToString());
            // FileShare.ReadWrite lets the log be read while it may still be open for writing.
            using (var log = new StreamReader(new FileStream(TerminalAdapter.LogFilePath(_config), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string text = log.ReadToEnd();
                // The log line carries the amount in cents, cashout 0, the IDs from
                // RegistrySettings and the transaction ID taken from the completed transaction.
                Assert.Contains("Refund request " + completed.ID + " - Amount: 700, Cashout: 0, MID: 300, TID: 400, accepted", text);
                Assert.Contains("Transaction " + completed.ID + " completed: APPROVED", text);
                Assert.Contains("Receipt:" + Environment.NewLine + receipt.Text, text);
            }
        }
    }
}
