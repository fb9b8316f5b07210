/*
 * The adapter's settings: merchant and terminal IDs with their defaults, the terminal key, POS
 * name, printer type and log options, plus a read-only retry interval and server URL.
 */
namespace Mivolin.Integ.Domain.Utilities
{
    public interface IMivolinConfigurationProvider
    {
        string MerchantID { get; set; }
        string TerminalID { get; set; }
        string DefaultMerchantID { get; set; }
        string DefaultTerminalID { get; set; }
        string TerminalKey { get; set; }
        string PosName { get; set; }
        string PrinterType { get; set; }
        string LogFileLocation { get; set; }
        string LogFileUploadUrl { get; set; }
        int MilliSecondsBetweenRetries { get; }
        string FullMivolinIntegrationServerUrl { get; }
    }
}
