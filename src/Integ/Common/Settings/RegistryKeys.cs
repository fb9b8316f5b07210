/*
 * Builds the full registry paths the adapter reads its settings from by joining a hive prefix, the
 * Software\Mivolin\ root and a setting name. Install-wide settings such as update locations,
 * version and logging sit under HKEY_LOCAL_MACHINE, while merchant, POS, printer and terminal
 * settings sit under HKEY_CURRENT_USER. The properties are computed, so each read rebuilds its
 * string.
 */
namespace Mivolin.Integ.Common.Settings
{
    public class RegistryKeys
    {
        //Common
        public const string LOCAL_MACHINE = @"HKEY_LOCAL_MACHINE\";
        public const string CURRENT_USER = @"HKEY_CURRENT_USER\";

        /// <summary>
        /// This root ends in a backslash, as do both hive prefixes, so the parts join by
        /// concatenation with no separator logic.
        /// </summary>
        private const string TTA_ROOT = @"Software\Mivolin\";

        //Software
        public static string LOCAL_MACHINE_TTA
        {
            get { return LOCAL_MACHINE + TTA_ROOT; }
        }

        public static string CURRENT_USER_TTA
        {
            get { return CURRENT_USER + TTA_ROOT; }
        }

        //Application Specific

        public static string AUTOUPDATE_XML_LOCATION
        {
            get { return LOCAL_MACHINE_TTA + "Mivolin.Terminal.Adapter.UpdateLocation"; }
        }

        public static string AUTOUPDATE_ALLOWED_XML_LOCATION
        {
            get { return LOCAL_MACHINE_TTA + "Mivolin.Terminal.Adapter.UpdateAllowedLocation"; }
        }

        public static string BOOTSTRAPPER_XML_LOCATION
        {
	        get { return LOCAL_MACHINE_TTA + "Mivolin.Terminal.Adapter.BootStrapper.UpdateLocation"; }
        }

        public static string INTEGRATION_SERVER_URL
        {
            get { return LOCAL_MACHINE_TTA + "Mivolin.IntegrationServer.Url"; }
        }

        public static string LOGGING_CONFIG_LOCATION
        {
            get { return LOCAL_MACHINE_TTA + "Mivolin.Terminal.Adapter.Logging.Config"; }
        }

        public static string VERSION_NUMBER
        {
            get { return LOCAL_MACHINE_TTA + "Mivolin.Terminal.Adapter.VersionNumber"; }
        }

        public static string MERCHANT_ID
        {
            // For example, this yields HKEY_CURRENT_USER\Software\Mivolin\Pos.MerchantID.
            get { return CURRENT_USER_TTA + "Pos.MerchantID"; }
        }

        public static string POS_NAME
        {
            get { return CURRENT_USER_TTA + "Pos.Name"; }
        }

        public static string PRINTER_TYPE
        {
            get { return CURRENT_USER_TTA + "Pos.Printer.Type"; }
        }

        public static string TERMINAL_ID
        {
            get { return CURRENT_USER_TTA + "Terminal.ID"; }
        }

        public static string TERMINAL_KEY
        {
            get { return CURRENT_USER_TTA + "Terminal.Key"; }
        }

        public static string LOGGING_FILE_LOCATION
        {
            get { return LOCAL_MACHINE_TTA + "Mivolin.Terminal.Adapter.Logging.FileLocation"; }
        }

        public static string LOGGING_FILE_UPLOAD_URL
        {
            get { return LOCAL_MACHINE_TTA + "Mivolin.Terminal.Adapter.Logging.UploadUrl"; }
        }

        /// <summary>
        /// FOLDER_PATH follows the machine-wide pattern, while ENABLED lies outside the Mivolin
        /// root entirely.
        /// </summary>
        public class FileWatcher
        {
            public static string FOLDER_PATH
            {
                get { return LOCAL_MACHINE_TTA + "Mivolin.Terminal.Adapter.FileWatcher.FolderPath"; }
            }

            /// <summary>
            /// The key of the programs started at log-on.
            /// </summary>
            public static string ENABLED
            {
                // Returns only the key path, with no setting name appended.
                get { return CURRENT_USER + @"Software\Microsoft\Windows\CurrentVersion\Run"; }
            }
        }

    }
}
