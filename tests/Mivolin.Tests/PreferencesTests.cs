/*
 * Tests the preferences screen at two levels. The first level is Preferences_Presenter, driven
 * through a recording fake view and a dictionary-backed configuration. The second is the real
 * PreferencesForm and PairingForm shown on screen against registry settings. The form tests
 * inherit RegistrySettings, whose constructor points the registry at StandIn.Url with merchant 300
 * and terminal 400, and whose Dispose puts the earlier values back after each test. Work that
 * finishes later on the forms is awaited with PumpUntil, which runs the Windows message loop until
 * a condition holds or fifteen seconds pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Presenters;
using Mivolin.Integ.Views;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    /// <summary>
    /// Records what the presenter does to the view instead of drawing anything. Shown messages are
    /// appended to Messages in order, and StartPairing only sets PairingStarted, so the tests can
    /// assert on both.
    /// </summary>
    internal class PreferencesView : IPreferences_View
    {
        public readonly List<string> Messages = new List<string>();
        public bool PairingStarted;
        public string DefaultMerchantID { get; set; }
        public string DefaultTerminalID { get; set; }
        public string PosName { get; set; }
        public string PrinterType { get; set; }
        public string KeyStatus { get; set; }
        public bool VerifyButtonEnabled { get; set; }
        public void SetDefaultPosName() { PosName = "till"; }
        public void ShowMessage(string message) { Messages.Add(message); }
        public void StartPairing() { PairingStarted = true; }
        public void VerifyPairing() { }
        public void HideCancelUpload() { }
    }

    public class Preferences_PresenterTests
    {
        [Fact]
        public void Pairing_NeedsBothIdsAndVerifyNeedsBothIdsAndTheKey()
        {
            var config = new TestConfigurationProvider { DefaultMerchantID = "100" };
            var view = new PreferencesView();
            var presenter = new Preferences_Presenter(view, config);
            presenter.FormLoaded();
            // Only the merchant ID 100 is stored, and the terminal ID is then emptied on the view,
            // so the pairing check below sees one ID present and one missing.
            view.DefaultTerminalID = string.Empty;

            // With an ID missing, the presenter must refuse to pair and show exactly one message.
            presenter.StartPairingClicked();
            Assert.False(view.PairingStarted);
            Assert.Equal(new[] { "Please enter a MerchantID and a TerminalID before Pairing" }, view.Messages);

            view.DefaultTerminalID = "200";
            // Both IDs are now present, but the configuration has no TerminalKey, so Verify stays
            // disabled. Storing a key and clicking the tab again enables it, so the button state
            // is worked out afresh on each PairingTabClicked.
            presenter.PairingTabClicked();
            Assert.False(view.VerifyButtonEnabled);
            config.TerminalKey = "key";
            presenter.PairingTabClicked();
            Assert.True(view.VerifyButtonEnabled);
        }

        [Fact]
        public void RepairWarning_ComesOnlyWhenAStoredIdChanges()
        {
            var config = new TestConfigurationProvider { DefaultMerchantID = "100" };
            // No terminal ID is stored, and the view's 201 still gives no warning. Only the
            // merchant ID, stored as 100, is compared here.
            var view = new PreferencesView { DefaultMerchantID = "100", DefaultTerminalID = "201" };
            var presenter = new Preferences_Presenter(view, config);

            presenter.WarnToPairTerminalAgainMID();
            presenter.WarnToPairTerminalAgainTID();
            Assert.Empty(view.Messages);

            // Changing the merchant ID from the stored 100 to 101 gives one warning naming the
            // Merchant ID.
            view.DefaultMerchantID = "101";
            presenter.WarnToPairTerminalAgainMID();
            Assert.Equal(new[] { "Please remember to pair with the terminal after changing the Merchant ID." }, view.Messages);
        }
    }

    public class PreferencesFormTests : RegistrySettings
    {
        private readonly TerminalAdapter _adapter = new TerminalAdapter();

        private static Control Find(Form form, string name)
        {
            // Searches child controls recursively and takes the first match. An absent name gives
            // an empty array, so indexing throws IndexOutOfRangeException rather than returning
            // null.
            return form.Controls.Find(name, true)[0];
        }

        private static void PumpUntil(Func<bool> done)
        {
            // Handles pending window messages every 20 ms so completions raised on the UI thread
            // can run. After 15 seconds it returns even if done is still false, and the caller's
            // next assertion reports the failure.
            DateTime until = DateTime.Now.AddSeconds(15);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Opens a PairingForm(true), which the Verify test uses for verification, waits until its
        /// label stops ending in "...", and returns the final label text.
        /// </summary>
        private static string VerifiedText()
        {
            var pairingForm = new PairingForm(true);
            pairingForm.Show();
            PumpUntil(() => !Find(pairingForm, "_lblMessage").Text.EndsWith("..."));
            string text = Find(pairingForm, "_lblMessage").Text;
            pairingForm.Close();
            return text;
        }

        [Fact]
        public void Closing_SavesThePreferencesToTheRegistry()
        {
            // With PosName emptied, showing the form fills in the machine name, and closing writes
            // that name back.
            _config.PosName = string.Empty;
            var form = new PreferencesForm();
            form.Show();
            Assert.Equal(Environment.MachineName, form.PosName);
            form.DefaultMerchantID = "500";
            form.PrinterType = "COM";
            form.Close();

            var saved = new RegistryConfigurationProvider();
            // The terminal ID was never set on the form, so 400 comes from the RegistrySettings
            // constructor, carried through the form's load and save.
            Assert.Equal(new[] { "500", "400", "COM", Environment.MachineName }, new[] { saved.DefaultMerchantID, saved.DefaultTerminalID, saved.PrinterType, saved.PosName });
        }

        [Fact]
        public void UploadLogFile_PostsTheLogToTheUploadUrlAndHidesCancel()
        {
            // Writes a marker line to the log first so the uploaded copy can be recognised.
            IoC.Resolve<Castle.Core.Logging.ILogger>().Info("before the upload");
            _config.LogFileUploadUrl = StandIn.Url + "logs/uploaded.txt";
            var form = new PreferencesForm();
            form.Show();

            ((Button)Find(form, "_btnUpload")).PerformClick();
            // Cancel is visible as soon as the upload starts; its hiding once the upload ends is
            // what PumpUntil waits for.
            Assert.True(Find(form, "_btnCancelUpload").Visible);
            PumpUntil(() => !Find(form, "_btnCancelUpload").Visible);

            Assert.Contains("before the upload", File.ReadAllText(Path.Combine(StandIn.Uploads, "uploaded.txt")));
            form.Close();
        }

        [Fact]
        public void StartPairing_StoresTheKeyAndEnablesVerify()
        {
            // With no key stored, Verify starts disabled on the pairing tab at index 1.
            _config.TerminalKey = string.Empty;
            var form = new PreferencesForm();
            form.Show();
            ((TabControl)Find(form, "_tabs")).SelectedIndex = 1;
            Assert.False(Find(form, "_btnVerify").Enabled);

            ((Button)Find(form, "_btnStartPairing")).PerformClick();

            // These checks run straight after the click without pumping messages, so they rely on
            // pairing finishing within PerformClick.
            Assert.NotEmpty(_config.TerminalKey);
            Assert.True(Find(form, "_btnVerify").Enabled);
            form.Close();
        }

        [Fact]
        public void WorkerExceptions_AreShownAsPairingAndVerifyErrors()
        {
            var form = new PairingForm(false);
            // The two null arguments are never reached, because only the completion handlers are
            // called, with an event that carries an error instead of a result.
            var presenter = new Pairing_Presenter(form, null, null, _config);
            var failed = new RunWorkerCompletedEventArgs(null, new Exception("unreachable"), false);

            // The same failed event gives each handler its own prefix before the exception
            // message.
            presenter.PairingComplete(null, failed);
            Assert.Equal("Pairing failed: unreachable", Find(form, "_lblMessage").Text);
            presenter.VerificationComplete(null, failed);
            Assert.Equal("Verification failed: unreachable", Find(form, "_lblMessage").Text);
            form.Dispose();
        }

        [Fact]
        public void Verify_ShowsTheTerminalOrTheServersError()
        {
            // A wrong key makes the server's message appear on the label after the "Verification
            // failed: " prefix.
            _config.TerminalKey = "wrong";
            Assert.Equal("Verification failed: The terminal key is not valid, please pair again", VerifiedText());

            // Pairing through a modal PairingForm(false) stores a valid key. After that,
            // verification lists the terminal name and the IDs 300 and 400 from RegistrySettings,
            // one per line.
            new PairingForm(false).ShowDialog();
            Assert.Equal(string.Join(Environment.NewLine, "Terminal: Terminal 400", "Merchant ID: 300", "Terminal ID: 400"), VerifiedText());
        }
    }
}
