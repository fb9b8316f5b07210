/*
 * Response that carries the transaction state a request returned.
 */
namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    public class TransactionResponse : Response
    {
        public Transaction Transaction { get; set; }
    }
}
