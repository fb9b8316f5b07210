/*
 * Posts the input text as a form field named input to transactions/ID/input and returns an empty
 * Response without reading the answer.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    using Requests;
    using Responses;
    using Utilities;

    public class SendInputRequestManager : RequestManager, ISendInputRequestManager
    {
        public SendInputRequestManager(IMivolinConfigurationProvider config) : base(config) { }

        protected override Response SendRequest(Request request)
        {
            // The cast throws InvalidCastException unless the caller passed a SendInputRequest.
            var input = (SendInputRequest)request;
            Send("POST", "transactions/" + input.Transaction.ID + "/input", Form("input", input.Input));
            return new Response();
        }
    }
}
