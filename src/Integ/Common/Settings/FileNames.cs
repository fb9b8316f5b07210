/*
 * Holds the fixed executable, assembly and logging file names as constants.
 */
namespace Mivolin.Integ.Common.Settings
{
    public class FileNames
    {
        public const string BOOTSTRAPPER_NAME = "MivolinTerminalAdapterAutoUpdater.exe";
        public const string AUTO_UPDATER_NAME = "TTAAutoUpdateMain.exe";
        public const string FULL_ASSEMBLY_NAME = "Mivolin.Integ.dll";
        public const string ASSEMBLY_NAME = "Mivolin.Integ";
        public const string LOG_CONFIG_FILE_NAME = "logging.config";
        public const string LOG_FILE_NAME = "TTALog.txt";
    }
}
