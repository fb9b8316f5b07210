/*
 * Wraps a web request behind one call that returns its WebResponse.
 */
using System.Net;

namespace Mivolin.Integ.Domain.Utilities
{
    public interface IHttpRequest
    {
        WebResponse GetResponse();
    }
}
