/*
 * Transaction-start entry point as a DoWork handler, plus a check for whether the printer type is
 * Terminal.
 */
using System.ComponentModel;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public interface IStartTransactionRequestManager
    {
        void InitiateRequest(object sender, DoWorkEventArgs e);
        bool IsPrintingOnTerminalSetInConfig();
    }
}
