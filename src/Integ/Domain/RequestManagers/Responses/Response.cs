/*
 * Base response; any Error set on it marks the request as failed.
 */
namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    public class Response
    {
        public Error Error { get; set; }

        public bool ErrorOccurred
        {
            get { return Error != null; }
        }
    }
}
