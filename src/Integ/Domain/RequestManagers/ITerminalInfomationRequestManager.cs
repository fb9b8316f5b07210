/*
 * Terminal-details entry point, shaped as a BackgroundWorker DoWork handler.
 */
using System.ComponentModel;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public interface ITerminalInfomationRequestManager
    {
        void InitiateRequest(object sender, DoWorkEventArgs e);
    }
}
