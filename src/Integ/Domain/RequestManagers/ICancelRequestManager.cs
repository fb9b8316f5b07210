/*
 * Cancel entry point, shaped as a BackgroundWorker DoWork handler.
 */
using System.ComponentModel;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public interface ICancelRequestManager
    {
        void InitiateRequest(object sender, DoWorkEventArgs e);
    }
}
