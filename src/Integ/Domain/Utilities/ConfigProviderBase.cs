/*
 * Implements the shared configuration properties on top of five abstract get/set primitives that
 * subclasses back with a key/value store. Most properties map directly onto one key and read an
 * empty string when nothing is stored. Merchant and terminal IDs can be overridden in memory per
 * instance and fall back to the stored defaults. Per-user shared MID/TID strings live in a
 * separate XML file that is read in full on every access and rewritten in full on each change.
 * FullMivolinIntegrationServerUrl combines these values and throws when the configuration is
 * incomplete.
 */
namespace Mivolin.Integ.Domain.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Xml;
    using Common.IO;
    using Common.Settings;
    using Common.Utility.CompactFramework.Hacks;

    [ExcludeFromCodeCoverage]
    public abstract class ConfigProviderBase : IMivolinConfigurationProvider
    {
        private const string CONFIG_FILE = @"Mivolin\config.xml";

        /// <summary>
        /// Resolved once per instance; CommonApplicationData is machine-wide, so every user of the
        /// machine reads and writes the same file.
        /// </summary>
        private readonly string CONFIG_FILE_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CONFIG_FILE);
        protected ConfigProviderBase()
        {
        }

        protected abstract string GetConfigValue(string key, string defaultValue);
        protected abstract string GetConfigValue(string key, string valueName, string defaultValue);
        protected abstract void SetConfigValue(string key, string value);
        protected abstract void SetConfigValue(string key, string valueName, string value);
        protected abstract Dictionary<string, string> GetConfigValues(string key);

        /// <summary>
        /// IntegrationServerTerminalsURL always ends in "terminals" and is never empty, so in
        /// effect only the terminal and merchant IDs decide this.
        /// </summary>
        private bool ConfigSetProperly
        {
            get
            {
                // ReSharper disable once RedundantArgumentDefaultValue
                return !string.IsNullOrEmpty(IntegrationServerTerminalsURL)
                       && !string.IsNullOrEmpty(TerminalID)
                       && !string.IsNullOrEmpty(MerchantID);
            }
        }

        public string IntegrationServerBaseURL
        {
            get { return GetConfigValue(RegistryKeys.INTEGRATION_SERVER_URL, RegistryDefaults.INTEGRATION_SERVER_URL); }
            set
            {
                SetConfigValue(RegistryKeys.INTEGRATION_SERVER_URL, value);
            }
        }
        
        public string IntegrationServerTerminalsURL
        {
            // No separator is inserted, so the stored base URL must end with a slash; a base
            // ending in "/api/" gives "/api/terminals".
            get { return $"{IntegrationServerBaseURL}terminals"; }
        }

        public string MerchantID
        {
            // Null or empty falls back to the stored default, so assigning an empty string
            // restores the default instead of clearing the ID.
            get { return string.IsNullOrEmpty(_merchantID) ? DefaultMerchantID : _merchantID; }
            set
            {
                _merchantID = value;
            }
        }

        public string TerminalID
        {
            get { return string.IsNullOrEmpty(_terminalID) ? DefaultTerminalID : _terminalID; }
            set
            {
                _terminalID = value;
            }
        }
        public string SharedMidTid
        {
            // The getter loads the file twice, once for ContainsKey and once for the indexer; a
            // user with no entry gets an empty string.
            get { return SharedMidTids.ContainsKey(Env.UserName) ? SharedMidTids[Env.UserName] : string.Empty; }
            set
            {
                WriteToConfigFile(value);
            }
        }
        public Dictionary<string, string> SharedMidTids
        {
            get
            {
                var sharedMidTids = new Dictionary<string, string>();
                var doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                // Load throws when the file is missing or malformed, and both SharedMidTid
                // accessors pass through here.
                doc.Load(CONFIG_FILE_PATH);

                var collection = doc.SelectNodes("//sharedmidtids/*");
                if (collection == null) return sharedMidTids;

                foreach (XmlNode node in collection)
                {
                    // Each child needs both username and midtid attributes, and usernames must be
                    // unique, because Dictionary.Add throws on a duplicate key.
                    sharedMidTids.Add(node.Attributes["username"].Value,
                                      node.Attributes["midtid"].Value);
                }
                return sharedMidTids;
            }
        }

        public string TerminalKey
        {
            get { return GetConfigValue(RegistryKeys.TERMINAL_KEY); }
            set
            {
                SetConfigValue(RegistryKeys.TERMINAL_KEY, value);
            }
        }


        public string PosName
        {
            get { return GetConfigValue(RegistryKeys.POS_NAME); }
            set
            {
                SetConfigValue(RegistryKeys.POS_NAME, value);
            }
        }

        public string PrinterType
        {
            get { return GetConfigValue(RegistryKeys.PRINTER_TYPE); }
            set
            {
                SetConfigValue(RegistryKeys.PRINTER_TYPE, value);
            }
        }

        public string DefaultMerchantID
        {
            get { return GetConfigValue(RegistryKeys.MERCHANT_ID); }
            set
            {
                SetConfigValue(RegistryKeys.MERCHANT_ID, value);
            }
        }

        public string DefaultTerminalID
        {
            get { return GetConfigValue(RegistryKeys.TERMINAL_ID); }
            set
            {
                SetConfigValue(RegistryKeys.TERMINAL_ID, value);
            }
        }


        public string LogFileLocation
        {
            get { return GetConfigValue(RegistryKeys.LOGGING_FILE_LOCATION); }
            set
            {
                SetConfigValue(RegistryKeys.LOGGING_FILE_LOCATION, value);
            }
        }

        public string LogFileUploadUrl
        {
            get { return GetConfigValue(RegistryKeys.LOGGING_FILE_UPLOAD_URL); }
            set
            {
                SetConfigValue(RegistryKeys.LOGGING_FILE_UPLOAD_URL, value);
            }
        }


        /// <summary>
        /// Fixed timings, not read from the store: 2.5 s between retries and 3 s pause after an
        /// error.
        /// </summary>
        public int MilliSecondsBetweenRetries { get { return 2500; } }

        public int MilliSecondsToPauseOnError { get { return 3000; } }

        public string FileWatcherDirectory
        {
            get {
                string driveForRollout = Environment.GetEnvironmentVariable("SystemDrive");
                // With nothing stored, the default is a FileWatcher folder under the system drive,
                // built by joining the parts with Dir.Sep.
                return GetConfigValue(RegistryKeys.FileWatcher.FOLDER_PATH, "",
                                      driveForRollout + Dir.Sep + "Mivolin" + Dir.Sep + "FileWatcher");
            }
            set
            {
                SetConfigValue(RegistryKeys.FileWatcher.FOLDER_PATH, "", value);
            }
        }
        public string InstallDirectory
        {
            get
            {
                return GetConfigValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Mivolin\",
                          "InstallDir", string.Empty);
            }
        }
        public string FileWatcherFilePath
        {
            // Joined without a separator, so InstallDirectory must end with one; an empty
            // InstallDirectory yields a relative path.
            get { return InstallDirectory + "FileWatcher" + Dir.Sep + "Mivolin.Terminal.Adapter.FileWatcher.exe"; }
        }
        public bool FileWatcherInterfaceEnabled
        {
            get
            {
                try
                {
                    // Enabled means a non-empty value is stored under the named entry; any
                    // exception while reading counts as disabled.
                    return !string.IsNullOrEmpty(
                        GetConfigValue(RegistryKeys.FileWatcher.ENABLED,
                                      @"Mivolin Terminal Adapter - FileWatcher Interface",
                                      string.Empty));
                }
                catch (Exception)
                {
                    return false;
                }
            }
            set
            {
                // Enabling stores the executable path as the value; disabling writes an empty
                // string rather than removing the entry, which the getter reads as disabled.
                if (value)
                {
                    SetConfigValue(RegistryKeys.FileWatcher.ENABLED, @"Mivolin Terminal Adapter - FileWatcher Interface", FileWatcherFilePath);
                }
                else
                {
                    SetConfigValue(RegistryKeys.FileWatcher.ENABLED, @"Mivolin Terminal Adapter - FileWatcher Interface", string.Empty);
                }
            }
        }

        public string FullMivolinIntegrationServerUrl
        {
            get {
                if (ConfigSetProperly) {
                    // Produces "<base>terminals/<merchant>/<terminal>/" with a trailing slash,
                    // applying any in-memory ID overrides.
                    return $@"{IntegrationServerTerminalsURL}/{MerchantID}/{TerminalID}/";
                }
                throw new MivolinConfigurationNotSetException();
            }
        }

        private string GetConfigValue(string key)
        {
            return GetConfigValue(key, string.Empty);
        }

        private void WriteToConfigFile(string midTid)
        {
            var doc = new XmlDocument();
            XmlElement xmlelement = doc.CreateElement("sharedmidtids");
            doc.AppendChild(xmlelement);
            // Copying the current entries before setting this user's keeps every other user's
            // entry, and an existing entry for this user is replaced rather than duplicated.
            var sharedMidTids = new Dictionary<string, string>(SharedMidTids);
            sharedMidTids[Env.UserName] = midTid;
            foreach (var sharedMidTid in sharedMidTids)
            {
                XmlElement element =  doc.CreateElement("sharedmidtid");
                element.SetAttribute("username", sharedMidTid.Key);
                element.SetAttribute("midtid", sharedMidTid.Value);
                xmlelement.AppendChild(element);   
            }
            // The saved file contains only the sharedmidtids root and its entries, replacing
            // whatever the file held before.
            doc.Save(CONFIG_FILE_PATH);
        }

        #region Private Members

        /// <summary>
        /// Empty means no override; the MerchantID and TerminalID getters then return the stored
        /// defaults.
        /// </summary>
        private string _merchantID = string.Empty;
        private string _terminalID = string.Empty;

        #endregion

    }
}
