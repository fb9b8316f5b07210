/*
 * A passive preferences view: Preferences_Presenter fills the fields on load and handles closing,
 * tab changes, leaving the ID fields and the pairing buttons. The form's own logic is the log
 * upload. It reads the whole log file and posts it on a BackgroundWorker, and a cancel button
 * aborts the web request. Pairing and verification open PairingForm modally over this window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Presenters;

namespace Mivolin.Integ.Views
{
    /// <summary>
    /// The preferences window: merchant and terminal IDs, POS name, printer type, the log upload,
    /// and a tab for pairing with the terminal.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PreferencesForm : Form, IPreferences_View
    {
        private readonly Preferences_Presenter _presenter;
        /// <summary>
        /// This is used only by the upload, for the log path and the upload URL.
        /// </summary>
        private readonly IMivolinConfigurationProvider _config;
        private TextBox _txtMerchantID;
        private TextBox _txtTerminalID;
        private TextBox _txtPosName;
        private ComboBox _cboPrinterType;
        private Button _btnCancelUpload;
        private Label _lblKeyStatus;
        private Button _btnVerify;
        /// <summary>
        /// The worker thread sets this field and the cancel button reads it on the UI thread; it
        /// stays null until the first upload creates a request.
        /// </summary>
        private HttpWebRequest _uploadRequest;

        public PreferencesForm()
        {
            InitializeComponent();
            _presenter = IoC.ResolvePresenter<Preferences_Presenter>(this);
            _config = IoC.Resolve<IMivolinConfigurationProvider>();
            // FormClosing fires on every close, whether from the Close button or the window frame,
            // so CloseClicked runs each time.
            Load += (s, e) => _presenter.FormLoaded();
            FormClosing += (s, e) => _presenter.CloseClicked();
        }

        public string DefaultMerchantID
        {
            get { return _txtMerchantID.Text; }
            set { _txtMerchantID.Text = value; }
        }

        public string DefaultTerminalID
        {
            get { return _txtTerminalID.Text; }
            set { _txtTerminalID.Text = value; }
        }

        public string PosName
        {
            get { return _txtPosName.Text; }
            set { _txtPosName.Text = value; }
        }

        public string PrinterType
        {
            // The combo box accepts typed text, so a value outside the three listed types also
            // passes through.
            get { return _cboPrinterType.Text; }
            set { _cboPrinterType.Text = value; }
        }

        public string KeyStatus
        {
            set { _lblKeyStatus.Text = value; }
        }

        public bool VerifyButtonEnabled
        {
            set { _btnVerify.Enabled = value; }
        }

        public void SetDefaultPosName()
        {
            // Environment.MachineName is the computer's NetBIOS name.
            PosName = Environment.MachineName;
        }

        public void ShowMessage(string message)
        {
            // The message box is owned by this window and takes the window's caption as its title.
            MessageBox.Show(this, message, Text);
        }

        public void StartPairing()
        {
            // false opens the pairing process, while VerifyPairing passes true.
            using (var pairingForm = new PairingForm(false))
                pairingForm.ShowDialog(this);
        }

        public void VerifyPairing()
        {
            using (var pairingForm = new PairingForm(true))
                pairingForm.ShowDialog(this);
        }

        public void HideCancelUpload()
        {
            _btnCancelUpload.Visible = false;
        }

        /// <summary>
        /// Posts the adapter's log file to LogFileUploadUrl; the cancel button shows meanwhile.
        /// </summary>
        private void UploadLogFile()
        {
            // The path is worked out on the UI thread before the worker starts, from the same
            // setting the adapter's logger uses.
            string logFile = TerminalAdapter.LogFilePath(_config);
            var uploadWorker = new BackgroundWorker();
            uploadWorker.DoWork += (s, e) =>
            {
                byte[] log;
                // FileShare.ReadWrite is needed because the adapter's logger holds the file open
                // for writing; the whole file, as it stood when opened, is read into memory.
                using (var stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new BinaryReader(stream))
                    log = reader.ReadBytes((int)stream.Length);
                // The request is stored before any bytes go out, so Cancel upload can abort it
                // while the body is being written or the answer is awaited.
                _uploadRequest = (HttpWebRequest)WebRequest.Create(_config.LogFileUploadUrl);
                _uploadRequest.Method = "POST";
                using (Stream body = _uploadRequest.GetRequestStream())
                    body.Write(log, 0, log.Length);
                // The response is closed without being read. Any exception here, including the one
                // an abort causes, ends the worker and reaches the completion handler as e.Error.
                _uploadRequest.GetResponse().Close();
            };
            // The presenter's handler runs on the UI thread once the work ends, whether it
            // succeeded, failed or was aborted.
            uploadWorker.RunWorkerCompleted += _presenter.UploadLogFileComplete;
            // The button stays visible until HideCancelUpload is called.
            _btnCancelUpload.Visible = true;
            uploadWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Builds the two tabs in code. Selecting the Pairing tab calls the presenter, and leaving
        /// either ID field calls its MID or TID check. The printer list offers Terminal, Screen and
        /// COM, the exact strings the adapter's printer checks compare against.
        /// </summary>
        private void InitializeComponent()
        {
            var tabs = new TabControl { Name = "_tabs", Location = new Point(12, 12), Size = new Size(360, 200) };
            var settingsPage = new TabPage("Settings");
            var pairingPage = new TabPage("Pairing");
            tabs.TabPages.AddRange(new[] { settingsPage, pairingPage });
            tabs.SelectedIndexChanged += (s, e) =>
            {
                if (tabs.SelectedTab == pairingPage) _presenter.PairingTabClicked();
            };

            this._txtMerchantID = new TextBox { Location = new Point(120, 10), Size = new Size(220, 20) };
            this._txtMerchantID.Leave += (s, e) => _presenter.WarnToPairTerminalAgainMID();
            this._txtTerminalID = new TextBox { Location = new Point(120, 40), Size = new Size(220, 20) };
            this._txtTerminalID.Leave += (s, e) => _presenter.WarnToPairTerminalAgainTID();
            this._txtPosName = new TextBox { Location = new Point(120, 70), Size = new Size(220, 20) };
            this._cboPrinterType = new ComboBox { Location = new Point(120, 100), Size = new Size(220, 20) };
            this._cboPrinterType.Items.AddRange(new object[] { "Terminal", "Screen", "COM" });
            var btnUpload = new Button { Name = "_btnUpload", Text = "Upload log file", Location = new Point(10, 135), Size = new Size(120, 28) };
            btnUpload.Click += (s, e) => UploadLogFile();
            this._btnCancelUpload = new Button { Name = "_btnCancelUpload", Text = "Cancel upload", Location = new Point(140, 135), Size = new Size(120, 28), Visible = false };
            this._btnCancelUpload.Click += (s, e) => { if (_uploadRequest != null) _uploadRequest.Abort(); };
            settingsPage.Controls.AddRange(new Control[]
            {
                new Label { Text = "Merchant ID:", Location = new Point(10, 13), AutoSize = true }, _txtMerchantID,
                new Label { Text = "Terminal ID:", Location = new Point(10, 43), AutoSize = true }, _txtTerminalID,
                new Label { Text = "POS name:", Location = new Point(10, 73), AutoSize = true }, _txtPosName,
                new Label { Text = "Printer type:", Location = new Point(10, 103), AutoSize = true }, _cboPrinterType,
                btnUpload, _btnCancelUpload
            });

            this._lblKeyStatus = new Label { Location = new Point(10, 15), Size = new Size(330, 20) };
            var btnStartPairing = new Button { Name = "_btnStartPairing", Text = "Start Pairing", Location = new Point(10, 45), Size = new Size(120, 28) };
            btnStartPairing.Click += (s, e) => _presenter.StartPairingClicked();
            this._btnVerify = new Button { Name = "_btnVerify", Text = "Verify", Location = new Point(140, 45), Size = new Size(120, 28) };
            this._btnVerify.Click += (s, e) => _presenter.VerifyPairingClicked();
            pairingPage.Controls.AddRange(new Control[] { _lblKeyStatus, btnStartPairing, _btnVerify });

            var btnClose = new Button { Text = "Close", Location = new Point(297, 220), Size = new Size(75, 28) };
            btnClose.Click += (s, e) => Close();
            // 
            // PreferencesForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(384, 260);
            this.Controls.AddRange(new Control[] { tabs, btnClose });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesForm";
            this.Text = "Mivolin Terminal Adapter Preferences";
        }
    }
}
