/*
 * Drives Main_Presenter end to end against HTTP servers from StandIn, with request managers built
 * from test configurations. TestView turns each view call into a text event in a blocking queue
 * and keeps the latest message history. Each test then waits for the events it expects, in order.
 * Two configurations let the start request go to one server and the later update, cancel and input
 * requests go to another.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Presenters;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    public class Main_PresenterTests
    {
        private class TestView : IMain_View
        {
            private readonly BlockingCollection<string> _events = new BlockingCollection<string>();
            public string History = string.Empty;

            public string PreviousMessages { set { History = value; } }
            public void ServerErrorOccured(Error error) { _events.Add("error: " + error.ErrorMessage); }
            public void DisplayQuestion(string question, List<string> answers) { _events.Add("question: " + question + " " + string.Join(",", answers)); }
            public void NewReceiptReady(Receipt receipt) { _events.Add("receipt: " + receipt.Text); }
            public void AskAboutRetry(Error error) { _events.Add("ask"); }
            public void RemoveQuestion() { }
            public void TransactionComplete() { _events.Add("complete"); }
            public void DisplayStatus(string statusMessage) { _events.Add("status: " + statusMessage); }
            public void HookUpCancelButton() { _events.Add("hooked"); }

            /// <summary>
            /// Takes events until one starts with the prefix, dropping the rest, and waits up to 15
            /// s for each. Tests must therefore wait for events in the order they arrive, and a
            /// timeout reports the latest history.
            /// </summary>
            public string WaitFor(string start)
            {
                string e;
                while (_events.TryTake(out e, 15000))
                    if (e.StartsWith(start)) return e;
                throw new TimeoutException(start + " did not come; history: " + History);
            }
        }

        private readonly TestView _view = new TestView();

        /// <summary>
        /// The start manager uses startConfig; the update, cancel and input managers and the
        /// presenter itself use updateConfig.
        /// </summary>
        private Main_Presenter Presenter(TestConfigurationProvider startConfig, TestConfigurationProvider updateConfig)
        {
            return new Main_Presenter(_view, new StartTransactionRequestManager(startConfig), new UpdateRequestManager(updateConfig),
                new CancelRequestManager(updateConfig), new SendInputRequestManager(updateConfig), updateConfig);
        }

        /// <summary>
        /// Amounts are in cents. Purchase(1250), with the fixed cash out of 500, shows as 12.5 and
        /// 5.0 in the expected history, formatted by {0:C} with the current culture's currency
        /// format.
        /// </summary>
        private static StartTransactionRequest Purchase(long amount)
        {
            return new StartTransactionRequest(StartTransactionRequest.PURCHASE_TYPE, "100", "200", amount, 500);
        }

        [Fact]
        public void Purchase_AsksForTheAccountAndIsApprovedWithItsReceipt()
        {
            var config = StandIn.Config();
            Main_Presenter presenter = Presenter(config, config);
            presenter.StartTransactionOperation(Purchase(1250));

            Assert.Equal("question: Select account Cheque,Savings,Credit", _view.WaitFor("question"));
            presenter.SendInputButtonClicked("Savings");
            Assert.Contains("Account: Savings", _view.WaitFor("receipt"));
            _view.WaitFor("complete");

            Assert.Equal("APPROVED", presenter.Transaction.Result);
            Assert.Equal(string.Join(Environment.NewLine, string.Format("Purchase started - Amount: {0:C}, Cashout: {1:C}", 12.5, 5.0),
                "Present card", "Answered accepted", "APPROVED"), _view.History);
        }

        [Fact]
        public void Cancel_IsSentAndTheTransactionEndsCancelled()
        {
            var config = StandIn.Config();
            Main_Presenter presenter = Presenter(config, config);
            presenter.StartTransactionOperation(Purchase(900));
            _view.WaitFor("question");

            presenter.CancelTransactionClicked();
            // The test expects the cancel button to be armed again before the transaction
            // completes.
            _view.WaitFor("hooked");
            _view.WaitFor("complete");

            Assert.Equal("CANCELLED", presenter.Transaction.Result);
            Assert.Contains("Cancel was sent", _view.History);
        }

        [Fact]
        public void TerminalPrinter_AsksForNoIntegratedReceipt()
        {
            var config = StandIn.Config();
            config.PrinterType = "Terminal";
            // Each check uses a new presenter built on the changed config: "Terminal" gives no
            // integrated receipt, and "Screen" does.
            Assert.False(Presenter(config, config).IsIntegratedReceipt(Purchase(100)));
            config.PrinterType = "Screen";
            Assert.True(Presenter(config, config).IsIntegratedReceipt(Purchase(100)));
        }

        [Fact]
        public void RefusedStart_IsReportedAsAServerError()
        {
            var config = StandIn.Config();
            // The server refuses an amount of zero at start, and its message is expected as the
            // error text.
            Presenter(config, config).StartTransactionOperation(Purchase(0));
            Assert.Equal("error: Invalid amount", _view.WaitFor("error"));
        }

        [Fact]
        public void UnreachableServer_IsRetriedTwiceThenAskedAndTryAgainResumes()
        {
            var updateConfig = StandIn.Config();
            // Only updates go to a free port where nothing listens; starts still go to the working
            // server.
            updateConfig.IntegrationServerBaseURL = "http://127.0.0.1:" + StandIn.FreePort() + "/";
            Main_Presenter presenter = Presenter(StandIn.Config(), updateConfig);
            presenter.StartTransactionOperation(Purchase(1000));

            _view.WaitFor("ask");
            Assert.Equal(2, Regex.Matches(_view.History, "Retrying Request").Count);
            Assert.Contains("Asking stop or try again", _view.History);

            // The URL is changed on the same config object that the update manager holds. After
            // TryUpdateAgain, the test therefore expects the next update to reach the working
            // server.
            updateConfig.IntegrationServerBaseURL = StandIn.Url;
            presenter.TryUpdateAgain();
            _view.WaitFor("question: Select account");
        }

        [Fact]
        public void WorkerExceptions_AreReportedAndCancelAndAnswerGoOn()
        {
            var config = StandIn.Config();
            Main_Presenter presenter = Presenter(config, config);
            // A completed-event argument carrying an exception. It is passed straight to each
            // completion handler, with no server call.
            var failed = new RunWorkerCompletedEventArgs(null, new Exception("boom"), false);

            presenter.StartTransactionCompleted(null, failed);
            Assert.EndsWith("(boom)", _view.WaitFor("error"));
            presenter.UpdateComplete(null, failed);
            Assert.EndsWith("(boom)", _view.WaitFor("error"));
            presenter.CancelCompleted(null, failed);
            _view.WaitFor("hooked");
            presenter.SendInputCompleted(null, failed);

            // Start and update failures reach the view as errors. Cancel and input failures show
            // up in the transaction's messages instead, and a failed cancel also re-arms the
            // button.
            Assert.Equal(string.Join(Environment.NewLine, "Could not cancel the request - boom",
                "Error: Sending answer failed, received error \"boom\""), presenter.Transaction.PreviousMessages());
        }

        [Fact]
        public void StartSentButUnanswered_EndsAsNotStartedWhenTheServerDoesNotKnowIt()
        {
            var startConfig = StandIn.Config();
            // Starts go to the URL that FaultyServer returns for an empty argument, and updates go
            // to a normal server that never received this start. The test expects the "could not
            // be started" error.
            startConfig.IntegrationServerBaseURL = StandIn.FaultyServer(string.Empty);
            Main_Presenter presenter = Presenter(startConfig, StandIn.Config());
            presenter.StartTransactionOperation(Purchase(1000));

            Assert.Equal("error: Transaction could not be started", _view.WaitFor("error"));
        }
    }
}
