namespace Mivolin.Integ
{
    /// <summary>
    /// Lets the desktop application hand its terminal adapter over.
    /// </summary>
    public interface ICOMPrinter
    {
        /// <summary>
        /// Hooks up the terminal adapter supplied by the desktop application.
        /// </summary>
        void HookUp(ITerminalAdapter terminalAdapter);
    }
}
