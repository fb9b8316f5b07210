/*
 * Cancels a transaction with an empty POST to transactions/ID/cancel. The answer document is
 * ignored, and an empty Response is returned.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    using Requests;
    using Responses;
    using Utilities;

    public class CancelRequestManager : RequestManager, ICancelRequestManager
    {
        public CancelRequestManager(IMivolinConfigurationProvider config) : base(config) { }

        protected override Response SendRequest(Request request)
        {
            Send("POST", "transactions/" + request.Transaction.ID + "/cancel", string.Empty);
            return new Response();
        }
    }
}
