/*
 * Shows one terminal transaction in a fixed-size dialog and serves as the view that its
 * Main_Presenter drives. The constructor builds the controls and resolves the presenter (given
 * this form) and a print manager through IoC. On Load it arms cancel and starts the request, and
 * the presenter then calls back to show status, answer buttons, history and the retry prompt.
 * Receipts, errors and the finished transaction go on to the TerminalAdapter, and closing the form
 * stops presenter updates. The _finished and _cancelHookedUp flags decide what the single Cancel
 * button does.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.Printing;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Presenters;

namespace Mivolin.Integ.Views
{
    /// <summary>
    /// The transaction window: status, the question's answers, the message history, cancel, and
    /// the retry question. It hands receipts, the result and errors to the adapter.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TransactionForm : Form, IMain_View
    {
        private readonly TerminalAdapter _adapter;
        private readonly Main_Presenter _presenter;
        private readonly ITransactionPrintManager _printManager;
        private Label _lblStatus;
        private FlowLayoutPanel _pnlAnswers;
        private TextBox _txtMessages;
        private FlowLayoutPanel _pnlRetry;
        private Button _btnCancel;
        /// <summary>
        /// True while a click may send a cancel request. The first click clears it, so only one
        /// request goes out until the presenter calls HookUpCancelButton again.
        /// </summary>
        private bool _cancelHookedUp;
        /// <summary>
        /// Set on a final error or on completion; after that, Cancel only closes the window.
        /// </summary>
        private bool _finished;
        /// <summary>
        /// Kept by AskAboutRetry so that the Stop button can report it as a final error.
        /// </summary>
        private Error _retryError;

        public TransactionForm(TerminalAdapter adapter, StartTransactionRequest request)
        {
            InitializeComponent();
            _adapter = adapter;
            _presenter = IoC.ResolvePresenter<Main_Presenter>(this);
            _printManager = IoC.Resolve<ITransactionPrintManager>();
            Load += (s, e) =>
            {
                HookUpCancelButton();
                _presenter.StartTransactionOperation(request);
            };
            FormClosing += (s, e) => _presenter.StopUpdates();
        }

        public string PreviousMessages
        {
            set
            {
                _txtMessages.Text = value;
                _txtMessages.SelectionStart = value.Length;
                _txtMessages.ScrollToCaret();
            }
        }

        public void ServerErrorOccured(Error error)
        {
            _adapter.OnErrorOccurred(error);
            DisplayStatus("Error: " + error.ErrorMessage);
            _pnlRetry.Visible = false;
            _finished = true;
            _btnCancel.Text = "Close";
        }

        /// <summary>
        /// The label takes every new question, but buttons are built only when none are shown, so a
        /// repeated call adds no duplicates. Clicking a button clears the panel before its answer
        /// is sent.
        /// </summary>
        public void DisplayQuestion(string question, List<string> answers)
        {
            _lblStatus.Text = question;
            if (_pnlAnswers.Controls.Count > 0) return;
            foreach (string answer in answers)
            {
                var button = new Button { Text = answer, AutoSize = true };
                button.Click += (s, e) =>
                {
                    RemoveQuestion();
                    _presenter.SendInputButtonClicked(answer);
                };
                _pnlAnswers.Controls.Add(button);
            }
        }

        public void NewReceiptReady(Receipt receipt)
        {
            _adapter.OnReceiptReturned(receipt);
            _printManager.PrintReceiptIfNeccessary(_presenter.Transaction);
        }

        public void AskAboutRetry(Error error)
        {
            _retryError = error;
            DisplayStatus("Error: " + error.ErrorMessage + " - Try again?");
            _pnlRetry.Visible = true;
        }

        public void RemoveQuestion()
        {
            _pnlAnswers.Controls.Clear();
        }

        public void TransactionComplete()
        {
            _finished = true;
            _adapter.OnTransactionCompleted(_presenter.Transaction);
            Close();
        }

        public void DisplayStatus(string statusMessage)
        {
            RemoveQuestion();
            _lblStatus.Text = statusMessage;
        }

        public void HookUpCancelButton()
        {
            _cancelHookedUp = true;
        }

        /// <summary>
        /// If the form is finished, this closes it. If cancel is armed, it sends one cancel and
        /// disarms. Otherwise it tells the presenter of a click while cancel is disarmed.
        /// </summary>
        private void CancelClicked()
        {
            if (_finished)
                Close();
            else if (_cancelHookedUp)
            {
                _cancelHookedUp = false;
                _presenter.CancelTransactionClicked();
            }
            else
                _presenter.CancelClickedWhenUnhooked();
        }

        private void InitializeComponent()
        {
            this._lblStatus = new Label { Location = new Point(12, 12), Size = new Size(360, 40), Font = new Font(Font.FontFamily, 11f) };
            this._pnlAnswers = new FlowLayoutPanel { Location = new Point(12, 55), Size = new Size(360, 35) };
            this._txtMessages = new TextBox
            {
                Location = new Point(12, 95), Size = new Size(360, 150), Multiline = true, ReadOnly = true,
                ScrollBars = ScrollBars.Vertical, BackColor = SystemColors.ControlLight
            };
            var btnTryAgain = new Button { Text = "Try again", AutoSize = true };
            btnTryAgain.Click += (s, e) =>
            {
                _pnlRetry.Visible = false;
                _presenter.TryUpdateAgain();
            };
            var btnStop = new Button { Text = "Stop", AutoSize = true };
            btnStop.Click += (s, e) => ServerErrorOccured(_retryError);
            this._pnlRetry = new FlowLayoutPanel { Location = new Point(12, 255), Size = new Size(250, 35), Visible = false };
            this._pnlRetry.Controls.AddRange(new Control[] { btnTryAgain, btnStop });
            this._btnCancel = new Button { Text = "Cancel", Location = new Point(297, 255), Size = new Size(75, 28) };
            this._btnCancel.Click += (s, e) => CancelClicked();
            // 
            // TransactionForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(384, 295);
            this.Controls.AddRange(new Control[] { _lblStatus, _pnlAnswers, _txtMessages, _pnlRetry, _btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TransactionForm";
            this.Text = "Mivolin Terminal";
        }
    }
}
