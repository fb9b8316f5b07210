namespace Mivolin.Integ.Presenters
{
    using System.ComponentModel;
    using System.Reflection;
    using Castle.Core.Logging;
    using Domain.Utilities;
    using ILogger = Castle.Core.Logging.ILogger;

    /// <summary>
    /// Presenter for the preferences dialog.
    /// </summary>
    public class Preferences_Presenter
    {
        private readonly IMivolinConfigurationProvider _config;
        private readonly IPreferences_View _view;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Preferences_Presenter"/> class.
        /// </summary>
        // .ctor for castle windsor (used in unit tests)
        public Preferences_Presenter(IPreferences_View view, IMivolinConfigurationProvider config)
        {
            _view = view;
            _config = config;
        }

        /// <value><c>ILogger</c> used to log events.</value>
        protected ILogger _logger = NullLogger.Instance;
        public ILogger Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }
        
        /// <summary>
        /// Forms the loaded.
        /// </summary>
        public void FormLoaded()
        {
            UpdateKeyStatus();
            _view.DefaultMerchantID = _config.DefaultMerchantID;
            _view.DefaultTerminalID = _config.DefaultTerminalID;
            _view.PrinterType = _config.PrinterType;
            string loadPosName = _config.PosName;
            // An empty PosName in the config means none was saved, so the view supplies its own
            // default name instead. A null value is not empty and would be passed to the view as
            // it is.
            if(loadPosName != string.Empty)
                _view.PosName = loadPosName;
            else
                _view.SetDefaultPosName();
            // Run this after the IDs are copied into the view, because the check reads the view's
            // IDs rather than the config's.
            EnableVerifyKeyButtonIfNeccesary();
        }

        /// <summary>
        /// This event method is fired when the user hits the button 'Start Pairing'
        /// on the pairing tab in the preferences dialog.
        /// </summary>
        public void StartPairingClicked()
        {
            // Only empty strings are rejected here; a null ID passes this test, unlike the
            // IsNullOrEmpty check used for the verify button.
            if (_view.DefaultMerchantID == string.Empty || _view.DefaultTerminalID == string.Empty)
                _view.ShowMessage("Please enter a MerchantID and a TerminalID before Pairing");
            else
            {
                // Save before pairing so the pairing request works from the IDs now shown in the
                // view.
                SaveConfiguration();
                _view.StartPairing();
                // The key status and verify button are refreshed only after StartPairing returns,
                // so they show a key only if it was set by then.
                UpdateKeyStatus();
                EnableVerifyKeyButtonIfNeccesary();
            }
        }

        /// <summary>
        /// This event method is fired when the user hits the button 'Verify Pairing'
        /// on the pairing tab in the preferences dialog.
        /// </summary>
        public void VerifyPairingClicked()
        {
            // Saving first means verification uses the values currently entered in the view.
            SaveConfiguration();
            _view.VerifyPairing();
        }

        /// <summary>
        /// Item to do before we close the Preferences View.
        /// </summary>
        public void CloseClicked()
        {
            SaveConfiguration();
        }

        /// <summary>
        /// Method to make sure all the config related to the view are updated.
        /// </summary>
        private void SaveConfiguration()
        {
            SaveConfigItem("DefaultTerminalID");
            SaveConfigItem("DefaultMerchantID");
            SaveConfigItem("PosName");
            SaveConfigItem("PrinterType");
        }

        /// <summary>
        /// Save the value of the property with the specified name to the config.
        /// Only updates the config and logs if the value has been changed in the view.
        /// </summary>
        /// <param name="propertyName">The name used on the view's property.</param>
        public void SaveConfigItem(string propertyName)
        {
            // Get the value of the property on the view
            PropertyInfo viewProperty = _view.GetType().GetProperty(propertyName);
            // The property is looked up by name, so the view must expose a public string property
            // with this exact name. A missing name makes GetProperty return null and the next call
            // throws. A non-string property makes the cast throw.
            string viewValue = (string)viewProperty.GetValue(_view, null);

            // Pass the value onto the underlying config, which will persist it
            SaveConfigItem(propertyName, viewValue);
        }

        /// <summary>
        /// Save the value of a property to the underlying configuration provider.
        /// Only updates the config and logs if the value has been changed in the view.
        /// </summary>
        /// <param name="propertyName">The name this save item will go by on the config.</param>
        /// <param name="newValue">The new value that will be saved.</param>
        public void SaveConfigItem(string propertyName, string newValue)
        {
           
            // Get the value of the property on the config
            PropertyInfo configProperty = _config.GetType().GetProperty(propertyName);
            // The config must expose a public string property with the same name as the view. This
            // is why the names in SaveConfiguration have to match on both types.
            string currentValue = (string)configProperty.GetValue(_config, null);
            
            // Only update the config and log if the value has been changed
            if (newValue != currentValue)
            {
                configProperty.SetValue(_config, newValue, null);
                LogConfigSettingChanged(propertyName, currentValue, newValue);
            }
        }

        /// <summary>
        /// Logs a generic message that a configuration file setting has changed.
        /// </summary>
        /// <param name="memberName">The name the config item referrs to.</param>
        /// <param name="oldSetting">The old setting.</param>
        /// <param name="newSetting">The new setting.</param>
        private void LogConfigSettingChanged(string memberName, string oldSetting, string newSetting)
        {
            // The old and new values go into the log as they are, including any IDs and the till
            // name.
            _logger.InfoFormat("Config: {0} changed from '{1}' to '{2}'", memberName, oldSetting, newSetting);
        }

        /// <summary>
        /// We can only verify if there is a key, merchantid and terminalid.
        /// This method makes sure we can only verify when we have all these pieces...
        /// </summary>
        private void EnableVerifyKeyButtonIfNeccesary()
        {
            // All three values must be non-empty. The IDs are read from the view, so unsaved edits
            // count, but the key is read from the config.
            _view.VerifyButtonEnabled =
                !string.IsNullOrEmpty(_view.DefaultMerchantID) &&
                !string.IsNullOrEmpty(_view.DefaultTerminalID) &&
                !string.IsNullOrEmpty(_config.TerminalKey);
        }        

        /// <summary>
        /// User has clicked on the pairing tab in the view.
        /// </summary>
        public void PairingTabClicked()
        {
            EnableVerifyKeyButtonIfNeccesary();
        }

        /// <summary>
        /// Updates the status label with what to do next ie if we have a key or not.
        /// </summary>
        private void UpdateKeyStatus()
        {
            // A null key and an empty key both count as "no key".
            if (!string.IsNullOrEmpty(_config.TerminalKey))
            {
                _view.KeyStatus = "Pairing key set";
            }
            else
            {
                _view.KeyStatus = "No key set";
            }
        }

        /// <summary>
        /// Upload the log file complete method when post log file has
        /// completed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UploadLogFileComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            _view.HideCancelUpload();
        }

        /// <summary>
        /// Warns the user to pair the terminal again if the MerchantID Has been changed.
        /// </summary>
        public void WarnToPairTerminalAgainMID()
        {
            if (HasSettingBeenChanged(_view.DefaultMerchantID, _config.DefaultMerchantID))
                _view.ShowMessage("Please remember to pair with the terminal after changing the Merchant ID.");
        }

        /// <summary>
        /// Warns the user to re-pair the terminal if the TerminalID has been changed.
        /// </summary>
        public void WarnToPairTerminalAgainTID()
        {
            if (HasSettingBeenChanged(_view.DefaultTerminalID, _config.DefaultTerminalID))
                 _view.ShowMessage("Please remember to pair with the terminal after changing the Terminal ID.");           
        }

        /// <summary>
        /// Checks if the setting has been changed.
        /// </summary>
        /// <param name="viewSetting"></param>
        /// <param name="configSetting"></param>
        /// <returns>If a setting has been changed returns true</returns>
        private bool HasSettingBeenChanged(string viewSetting, string configSetting)
        {
            bool settingChanged = false;
            // When nothing is stored yet, this always reports no change, so no re-pair warning
            // appears on the first entry of an ID. For example, config "" and view "123" gives
            // false; config "100" and view "123" gives true.
            if (string.IsNullOrEmpty(configSetting) == false)
                settingChanged = viewSetting != configSetting;
            return settingChanged;
        }

        /// <summary>
        /// This uses the same lookup by name as SaveConfigItem, so an unknown name or a non-string
        /// property throws.
        /// </summary>
        public string GetConfigValue(string propertyName)
        {
            PropertyInfo configProperty = _config.GetType().GetProperty(propertyName);
            return (string)configProperty.GetValue(_config, null);
        }
    }
}
