/*
 * Drives each request manager directly against the server at StandIn.Url and against failing
 * endpoints, checking both parsed responses and how failures become Error values. Managers are
 * called as BackgroundWorker DoWork handlers: Run passes the request as the DoWorkEventArgs
 * argument and reads the Response left in Result. The first test walks a purchase in order: pair
 * for a key, read terminal information, start, poll, answer the question, poll to completion, then
 * start and cancel a second purchase.
 */
using System.ComponentModel;
using System.Net;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    public class RequestManagerTests
    {
        /// <summary>
        /// Runs the manager synchronously on the calling thread with a null sender. The cast throws
        /// if Result is not a Response.
        /// </summary>
        private static Response Run(RequestManager manager, object argument)
        {
            var e = new DoWorkEventArgs(argument);
            manager.InitiateRequest(null, e);
            return (Response)e.Result;
        }

        private static StartTransactionRequest Purchase(long amount)
        {
            // The Transaction carried by this request is what the later Update, SendInput and
            // Cancel requests are built from, so they all refer to the same sale.
            return new StartTransactionRequest(StartTransactionRequest.PURCHASE_TYPE, "100", "200", amount, 500);
        }

        [Fact]
        public void Managers_PairVerifyAnswerAndCancelAgainstTheServer()
        {
            // IDs 101 and 201 differ from the Config defaults, and the terminal information echoes
            // them back as Terminal 201, 101 and 201.
            var config = StandIn.Config("101", "201");
            // The key from pairing is stored before any other request; without it the server
            // answers Forbidden, as the second test shows.
            config.TerminalKey = ((PairingResponse)Run(new PairingRequestManager(config), null)).Key;
            var terminal = (TerminalInformationResponse)Run(new TerminalInfomationRequestManager(config), null);
            Assert.Equal(new[] { "Terminal 201", "101", "201" }, new[] { terminal.TerminalName, terminal.MerchantID, terminal.TerminalID });

            var start = new StartTransactionRequestManager(config);
            var update = new UpdateRequestManager(config);
            StartTransactionRequest purchase = Purchase(1250);
            Assert.False(Run(start, purchase).ErrorOccurred);
            // Each update returns the next step, so the order of these polls matters. They give
            // the card prompt, then the account question, then, after answering Savings, the
            // approved result whose receipt names the account.
            Assert.Equal("Present card", ((TransactionResponse)Run(update, new Request(purchase.Transaction))).Transaction.CurrentMessage);
            Assert.Equal("Select account", ((TransactionResponse)Run(update, new Request(purchase.Transaction))).Transaction.Question.Text);
            Assert.False(Run(new SendInputRequestManager(config), new SendInputRequest(purchase.Transaction, "Savings")).ErrorOccurred);
            Transaction approved = ((TransactionResponse)Run(update, new Request(purchase.Transaction))).Transaction;
            Assert.True(approved.Completed);
            Assert.Equal("APPROVED", approved.Result);
            Assert.Contains("Account: Savings", approved.NewestReceipt.Text);

            StartTransactionRequest cancelled = Purchase(800);
            Run(start, cancelled);
            // Cancelling mid-transaction succeeds, and the next poll reports CANCELLED.
            Assert.False(Run(new CancelRequestManager(config), new Request(cancelled.Transaction)).ErrorOccurred);
            Assert.Equal("CANCELLED", ((TransactionResponse)Run(update, new Request(cancelled.Transaction))).Transaction.Result);
        }

        [Fact]
        public void Failures_BecomeErrorsWithTheSeverityThatThePresenterBranchesOn()
        {
            var config = StandIn.Config();
            // An amount of 0 is refused with 400 Bad Request and marked Fatal.
            Error refused = Run(new StartTransactionRequestManager(config), Purchase(0)).Error;
            Assert.Equal(new object[] { "Invalid amount", HttpStatusCode.BadRequest, ErrorSeverity.Fatal }, new object[] { refused.ErrorMessage, refused.HttpStatusCode, refused.Severity });
            // An unknown transaction ID gives 410 Gone, also Fatal, and a wrong key gives 403
            // Forbidden.
            Error gone = Run(new UpdateRequestManager(config), new Request(new Transaction { ID = "unknown" })).Error;
            Assert.Equal(new object[] { HttpStatusCode.Gone, ErrorSeverity.Fatal }, new object[] { gone.HttpStatusCode, gone.Severity });
            config.TerminalKey = "wrong";
            Assert.Equal(HttpStatusCode.Forbidden, Run(new TerminalInfomationRequestManager(config), null).Error.HttpStatusCode);

            // Nothing listens on the port FreePort just released, so the connection is refused.
            // The severity then depends on the manager: Fatal when starting and Retry when
            // polling.
            config.IntegrationServerBaseURL = "http://127.0.0.1:" + StandIn.FreePort() + "/";
            Assert.Equal(ErrorSeverity.Fatal, Run(new StartTransactionRequestManager(config), Purchase(100)).Error.Severity);
            Assert.Equal(ErrorSeverity.Retry, Run(new UpdateRequestManager(config), new Request(new Transaction { ID = "1" })).Error.Severity);
            // A 500 reply with no body turns an update into AskRetry, and a connection dropped
            // during a start gives Warning.
            config.IntegrationServerBaseURL = StandIn.FaultyServer("HTTP/1.1 500 Internal Server Error\r\nContent-Length: 0\r\n\r\n");
            Assert.Equal(ErrorSeverity.AskRetry, Run(new UpdateRequestManager(config), new Request(new Transaction { ID = "1" })).Error.Severity);
            config.IntegrationServerBaseURL = StandIn.FaultyServer(string.Empty);
            Assert.Equal(ErrorSeverity.Warning, Run(new StartTransactionRequestManager(config), Purchase(100)).Error.Severity);

            // An empty terminal ID comes back as an Error carrying the
            // MivolinConfigurationNotSetException message at Fatal severity, not as a thrown
            // exception.
            Error notSet = Run(new StartTransactionRequestManager(StandIn.Config(tid: "")), Purchase(100)).Error;
            Assert.Equal(new object[] { new MivolinConfigurationNotSetException().Message, ErrorSeverity.Fatal }, new object[] { notSet.ErrorMessage, notSet.Severity });
        }
    }
}
