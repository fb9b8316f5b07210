/*
 * Holds the deployment folder and download base location for each release channel, plus the
 * relative log folder. Every value ends in a slash, so a file name can be appended directly.
 */
namespace Mivolin.Integ.Common.Settings
{
    public class FilePaths
	{
        public const string DEVELOPMENT_DOWNLOAD_PATH = "https://builds.example:444/Development/Release/";
        public const string DEVELOPMENT_FILE_DEPLOY_PATH = "C:/Mivolin/Development/Release/";    

        public const string RC_FILE_DEPLOY_PATH = "C:/Mivolin/RC/Release/";
        public const string RC_DOWNLOAD_PATH = "https://builds.example:444/RC/Release/";
        
        public const string PRODUCTION_FILE_DEPLOY_PATH = "C:/Mivolin/Production/Release/";
        public const string PRODUCTION_DOWNLOAD_PATH = "https://builds.example:444/Production/Release/";
        
        public const string LOG_FILE_RELATIVE_FOLDER = "Log/";
    }
}
