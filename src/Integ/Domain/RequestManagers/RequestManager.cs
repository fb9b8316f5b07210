/*
 * Runs one server request as a BackgroundWorker's DoWork handler: InitiateRequest passes the
 * worker's argument to the subclass's SendRequest and stores either its Response or an Error built
 * from the caught exception in the event's Result. Subclasses build their calls with Send and
 * Form, and may override SeverityOf to grade HTTP failures. The shared configuration supplies the
 * server address and the terminal key for every call.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Xml;
    using Requests;
    using Responses;
    using Utilities;

    /// <summary>
    /// Sends one kind of request to the integration server over HTTP. InitiateRequest never
    /// throws: every failure becomes a Response whose Error carries the severity that the
    /// presenters branch on.
    /// </summary>
    public abstract class RequestManager
    {
        public const string TERMINAL_KEY_HEADER = "Terminal-Key";

        protected readonly IMivolinConfigurationProvider _config;

        protected RequestManager(IMivolinConfigurationProvider config)
        {
            _config = config;
        }

        public void InitiateRequest(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The argument is cast with "as", so an argument that is not a Request reaches
                // SendRequest as null.
                e.Result = SendRequest(e.Argument as Request);
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                // When the server answered, the error text is the reply body. With no reply, such
                // as a refused connection or a timeout, it is the exception's message.
                var error = new Error(response == null ? ex.Message : ReadText(response));
                error.WebExceptionStatusCode = ex.Status;
                // StatusCode first holds the WebExceptionStatus name, such as "ProtocolError".
                // When the server answered, it is overwritten with the numeric HTTP code, such as
                // "503".
                error.StatusCode = ex.Status.ToString();
                if (response != null)
                {
                    error.HttpStatusCode = response.StatusCode;
                    error.StatusCode = ((int)response.StatusCode).ToString();
                }
                error.Severity = SeverityOf(ex, response);
                e.Result = new Response { Error = error };
            }
            catch (Exception ex)
            {
                // Any other failure, such as malformed XML that makes LoadXml throw, is always
                // Fatal and never retried.
                e.Result = new Response { Error = new Error(ex.Message) { Severity = ErrorSeverity.Fatal } };
            }

            // An update that was stopped while it waited on the server is dropped.
            var worker = sender as BackgroundWorker;
            if (worker != null && worker.CancellationPending)
                e.Cancel = true;
        }

        protected abstract Response SendRequest(Request request);

        protected virtual ErrorSeverity SeverityOf(WebException exception, HttpWebResponse response)
        {
            return ErrorSeverity.Fatal;
        }

        /// <summary>
        /// Sends the request to the terminal's address on the server, with a form body when one is
        /// given, and reads the XML that comes back.
        /// </summary>
        protected XmlDocument Send(string method, string path, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(_config.FullMivolinIntegrationServerUrl + path);
            request.Method = method;
            // The key header is sent only when a key is configured. Without one, the request goes
            // out unauthenticated.
            if (!string.IsNullOrEmpty(_config.TerminalKey))
                request.Headers[TERMINAL_KEY_HEADER] = _config.TerminalKey;
            if (body != null)
            {
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                var doc = new XmlDocument();
                string text = ReadText(response);
                // An empty body yields an empty XmlDocument instead of making LoadXml throw.
                if (text.Length > 0)
                    doc.LoadXml(text);
                return doc;
            }
        }

        protected static string Form(params string[] namesAndValues)
        {
            // Pairs names with their escaped values. For example, Form("a", "1 2", "b", null)
            // gives "a=1%202&b=". Names are not escaped, and a trailing unpaired name is dropped
            // because Length / 2 rounds down.
            return string.Join("&", Enumerable.Range(0, namesAndValues.Length / 2)
                .Select(i => namesAndValues[2 * i] + "=" + Uri.EscapeDataString(namesAndValues[2 * i + 1] ?? string.Empty)));
        }

        private static string ReadText(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
