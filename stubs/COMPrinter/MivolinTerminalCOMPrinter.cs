// STAND-IN: the COM receipt printer "MivolinTerminalCOMPrinter" is a device driver registered on the
// point-of-sale machine, which this machine lacks (and Mono has no COM). This class takes its
// place: CreateObject finds it by its ProgId once its assembly is loaded, and Print writes the
// receipt to the console, where the user reads it.
using System;
using System.Runtime.InteropServices;
using Mivolin.Integ.Domain;

namespace Mivolin.Stubs
{
    [ProgId("MivolinTerminalCOMPrinter")]
    [ComVisible(true)]
    public class MivolinTerminalCOMPrinter
    {
        public void Print(Receipt receipt)
        {
            Console.WriteLine("[COM printer]" + Environment.NewLine + receipt.Text);
        }
    }
}
