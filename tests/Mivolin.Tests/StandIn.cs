using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mivolin.Stubs;

namespace Mivolin.Integ.Domain.Tests
{
    /// <summary>
    /// Starts the integration server stand-in once for the tests, on a free local port, and hands
    /// out settings that point at it.
    /// </summary>
    public static class StandIn
    {
        public static readonly string Uploads = Path.Combine(Path.GetTempPath(), "mivolin-uploads-" + Guid.NewGuid().ToString("N"));
        public static readonly string Url = "http://127.0.0.1:" + Start() + "/";

        private static int Start()
        {
            int port = FreePort();
            IntegrationServer.Start(port, Uploads);
            return port;
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static TestConfigurationProvider Config(string mid = "100", string tid = "200")
        {
            return new TestConfigurationProvider { IntegrationServerBaseURL = Url, DefaultMerchantID = mid, DefaultTerminalID = tid, PosName = "till 1" };
        }

        /// <summary>
        /// A server that reads each request and writes the reply given, or drops the connection
        /// when the reply is empty. Returns its URL.
        /// </summary>
        public static string FaultyServer(string reply)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        stream.Read(new byte[65536], 0, 65536);
                        stream.Write(Encoding.ASCII.GetBytes(reply), 0, reply.Length);
                    }
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        }
    }
}
