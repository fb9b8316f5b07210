/*
 * Holds default locations for the update manifests and the integration server. Each constant
 * shares its name with a key path in RegistryKeys, which pairs the two.
 */
namespace Mivolin.Integ.Common.Settings
{
    public class RegistryDefaults
    {
        public const string AUTOUPDATE_XML_LOCATION = 
            "https://downloads.example/MivolinTerminalAdapter/Release/TTAAutoUpdateDownload.xml";
        public const string AUTOUPDATE_ALLOWED_XML_LOCATION =
            "https://downloads.example/MivolinTerminalAdapter/Release/SelectiveUpdates.xml";
        
        public const string BOOTSTRAPPER_XML_LOCATION =
            "https://downloads.example/MivolinTerminalAdapter/Release/TTAAutoUpdateBootstrapperDownload.xml";
        
        public const string INTEGRATION_SERVER_URL = "https://server.example/";
    }
}
