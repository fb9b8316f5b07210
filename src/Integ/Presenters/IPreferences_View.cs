namespace Mivolin.Integ.Presenters
{
    /// <summary>
    /// API of the preferences dialog. Preferences_Presenter reads and writes DefaultMerchantID,
    /// DefaultTerminalID, PosName and PrinterType by name, so they stay public strings.
    /// </summary>
    public interface IPreferences_View
    {
        string DefaultMerchantID { get; set; }
        string DefaultTerminalID { get; set; }
        string PosName { get; set; }
        string PrinterType { get; set; }
        string KeyStatus { set; }
        bool VerifyButtonEnabled { set; }
        void SetDefaultPosName();
        void ShowMessage(string message);
        void StartPairing();
        void VerifyPairing();
        void HideCancelUpload();
    }
}
