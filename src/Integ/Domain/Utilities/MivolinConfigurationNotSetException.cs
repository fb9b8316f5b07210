using System;

namespace Mivolin.Integ.Domain.Utilities
{
    /// <summary>
    /// Thrown when the integration server URL, the merchant ID or the terminal ID is not set.
    /// </summary>
    public class MivolinConfigurationNotSetException : Exception
    {
        public MivolinConfigurationNotSetException()
            : base("The Merchant ID and Terminal ID are not set. Please set them in the preferences.")
        {
        }
    }
}
