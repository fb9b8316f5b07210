/*
 * Pairs a transaction with the input text to post for it; both are fixed at construction.
 */
namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
    public class SendInputRequest : Request
    {
        public SendInputRequest(Transaction transaction, string input) : base(transaction)
        {
            Input = input;
        }

        public string Input { get; private set; }
    }
}
