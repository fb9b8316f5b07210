namespace Mivolin.Integ.Domain.Utilities
{	
	using System.Net;
	using System.Runtime.Serialization;	
	
	public class HttpRequest : WebRequest, IHttpRequest
	{				
		protected HttpRequest(SerializationInfo serializationInfo, StreamingContext streamingContext) : base( serializationInfo, streamingContext)
		{}

        public override WebResponse GetResponse()
		{
            return base.GetResponse();
		}        
    }
}
