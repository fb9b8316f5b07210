/*
 * Starts pairing with an empty POST to the pairing path and returns the key attribute of the
 * answer's root element in a PairingResponse.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    using Requests;
    using Responses;
    using Utilities;

    public class PairingRequestManager : RequestManager, IPairingRequestManager
    {
        public PairingRequestManager(IMivolinConfigurationProvider config) : base(config) { }

        protected override Response SendRequest(Request request)
        {
            var doc = Send("POST", "pairing", string.Empty);
            // GetAttribute gives an empty string, not null, when the answer has no key attribute.
            return new PairingResponse { Key = doc.DocumentElement.GetAttribute("key") };
        }
    }
}
