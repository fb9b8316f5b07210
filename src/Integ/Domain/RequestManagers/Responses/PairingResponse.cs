/*
 * Response that holds the pairing key the server returned.
 */
namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    public class PairingResponse : Response
    {
        public string Key { get; set; }
    }
}
