/*
 * Forwards each receipt that the terminal adapter returns to an external COM print object, but
 * only when the configured printer type is "COM". HookUp must be called before any receipt is
 * forwarded.
 */
using Mivolin.Integ.Domain.Utilities;
namespace Mivolin.Integ
{    
    using Mivolin.Common.Utility;    
    using Mivolin.Integ.Domain;

	public class COMPrinter : ICOMPrinter
	{
        private readonly IMivolinConfigurationProvider _config;
        private readonly ICOMCaller _comCaller;

		public COMPrinter(IMivolinConfigurationProvider config, ICOMCaller comCaller )
		{	
            _config = config;
            _comCaller = comCaller;
		}

        public void HookUp(ITerminalAdapter terminalAdapter)
		{
            // The comparison is exact and case-sensitive, and each matching call adds another
            // handler.
            if( _config.PrinterType == "COM") 
			    terminalAdapter.ReceiptReturned += InvokeCOMObject;
		}
        
        private void InvokeCOMObject(Receipt receipt)
        {            
            _comCaller.Call("MivolinTerminalCOMPrinter", "Print", receipt);
        }        
	}
}
