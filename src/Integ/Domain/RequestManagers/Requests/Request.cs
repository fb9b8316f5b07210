/*
 * Base request that carries the transaction it concerns. The parameterless constructor supplies a
 * new, empty Transaction.
 */
namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
    public class Request
    {
        protected Transaction _transaction = new Transaction();

        public Request() { }

        public Request(Transaction transaction)
        {
            _transaction = transaction;
        }

        public Transaction Transaction
        {
            get { return _transaction; }
        }
    }
}
