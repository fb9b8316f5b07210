/*
 * A small dialog that Pairing_Presenter drives through IPairing_View to show pairing or
 * verification progress. The constructor resolves the presenter with this view, but it starts the
 * chosen process only when the form loads, so the presenter's calls find the controls already
 * built. A one-second timer shows how long the user has waited since StartTimer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Presenters;

namespace Mivolin.Integ.Views
{
    /// <summary>
    /// The pairing window: pairs with the terminal, or verifies the pairing, as it is opened for.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PairingForm : Form, IPairing_View
    {
        private readonly Pairing_Presenter _presenter;
        private Label _lblMessage;
        private Label _lblWait;
        private Timer _timer;
        /// <summary>
        /// StartTimer sets this value, and the tick handler counts from it.
        /// </summary>
        private DateTime _started;

        public PairingForm(bool verify)
        {
            InitializeComponent();
            _presenter = IoC.ResolvePresenter<Pairing_Presenter>(this);
            Load += (s, e) =>
            {
                if (verify)
                    _presenter.StartVerificationProcess();
                else
                    _presenter.StartPairingProcess();
            };
        }

        public void ShowPairingScreen()
        {
            Text = "Pairing with the terminal";
            _lblMessage.Text = "Pairing, please accept the pairing on the terminal ...";
        }

        public void StartTimer()
        {
            // The start time is taken before the timer starts, so the first tick, one second
            // later, shows about 1.
            _started = DateTime.Now;
            _timer.Start();
        }

        public void StopTimer()
        {
            // Stopping leaves the last waiting text on screen.
            _timer.Stop();
        }

        public void ShowPairingError(string errorMessage)
        {
            _lblMessage.Text = "Pairing failed: " + errorMessage;
        }

        public void CloseForm()
        {
            Close();
        }

        public void ShowVerifyScreen()
        {
            Text = "Verifying the pairing";
            _lblMessage.Text = "Asking the terminal ...";
        }

        public void ShowVerifyError(string errorMessage)
        {
            _lblMessage.Text = "Verification failed: " + errorMessage;
        }

        public void TerminalKeyVerified(string terminalName, string merchantID, string terminalID)
        {
            // Example: the placeholder {3} puts line breaks between the three parts, giving three
            // lines that start with Terminal:, Merchant ID: and Terminal ID:.
            _lblMessage.Text = string.Format("Terminal: {0}{3}Merchant ID: {1}{3}Terminal ID: {2}", terminalName, merchantID, terminalID, Environment.NewLine);
        }

        /// <summary>
        /// The tick shows whole seconds since _started, rounded, so 3.6 seconds reads Waiting 4
        /// seconds. Closing the form disposes the timer.
        /// </summary>
        private void InitializeComponent()
        {
            this._lblMessage = new Label { Name = "_lblMessage", Location = new Point(12, 12), Size = new Size(300, 70) };
            this._lblWait = new Label { Location = new Point(12, 90), Size = new Size(200, 20) };
            var btnClose = new Button { Text = "Close", Location = new Point(237, 90), Size = new Size(75, 28) };
            btnClose.Click += (s, e) => Close();
            this._timer = new Timer { Interval = 1000 };
            this._timer.Tick += (s, e) => _lblWait.Text = string.Format("Waiting {0:0} seconds", (DateTime.Now - _started).TotalSeconds);
            this.FormClosed += (s, e) => _timer.Dispose();
            // 
            // PairingForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(324, 130);
            this.Controls.AddRange(new Control[] { _lblMessage, _lblWait, btnClose });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PairingForm";
        }
    }
}
