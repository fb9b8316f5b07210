namespace Mivolin.Integ.Presenters
{
    /// <summary>
    /// API of the dialog that pairs with and verifies the terminal.
    /// </summary>
    public interface IPairing_View
    {
        void ShowPairingScreen();
        void StartTimer();
        void StopTimer();
        void ShowPairingError(string errorMessage);
        void CloseForm();
        void ShowVerifyScreen();
        void ShowVerifyError(string errorMessage);
        void TerminalKeyVerified(string terminalName, string merchantID, string terminalID);
    }
}
