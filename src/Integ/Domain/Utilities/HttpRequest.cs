/*
 * Wraps a WebRequest created from a URI string behind IHttpRequest. GetResponse forwards to that
 * inner request, whose concrete type WebRequest.Create picks from the URI scheme.
 */
namespace Mivolin.Integ.Domain.Utilities
{	
	using System.Net;
	using System.Runtime.Serialization;	
	
	public class HttpRequest : WebRequest, IHttpRequest
	{				
		readonly WebRequest _request;

		public HttpRequest(string requestUriString)
		{
			_request = Create(requestUriString);
		}

		protected HttpRequest(SerializationInfo serializationInfo, StreamingContext streamingContext) : base( serializationInfo, streamingContext)
		{}

        public override WebResponse GetResponse()
		{
            return _request.GetResponse();
		}        
    }
}
