// STAND-IN: the Mivolin integration server is a host that this machine lacks. This small program
// takes its place for the adapter: an HTTP server on 127.0.0.1 that pairs terminals, answers the
// terminal call, and runs purchases and refunds as a terminal would, each answer computed from the
// requests. It keeps uploaded log files, and its state, in its folder.
// Run: mono IntegrationServer.exe PORT [FOLDER]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Mivolin.Stubs
{
    public class IntegrationServer
    {
        public class TerminalTransaction
        {
            public string Id, Type, Account, Status = "IN_PROGRESS", Result, Question, Receipt;
            public long Amount, CashOut;
            [XmlIgnore] public bool Changed = true;
            public List<string> Messages = new List<string>();
        }

        /// <summary>
        /// What the stand-in keeps in its folder, so that a restart goes on with the same
        /// terminals and transactions.
        /// </summary>
        public class State
        {
            public List<string> Keys = new List<string>();
            public List<TerminalTransaction> Transactions = new List<TerminalTransaction>();
        }

        private readonly Dictionary<string, string> _keys = new Dictionary<string, string>();
        private readonly Dictionary<string, TerminalTransaction> _transactions = new Dictionary<string, TerminalTransaction>();
        private readonly string _uploadFolder;
        private readonly string _stateFile;

        public IntegrationServer(string uploadFolder)
        {
            _uploadFolder = uploadFolder;
            _stateFile = Path.Combine(uploadFolder, "state.xml");
            Directory.CreateDirectory(uploadFolder);
            if (!File.Exists(_stateFile)) return;
            using (var reader = File.OpenText(_stateFile))
            {
                var state = (State)new XmlSerializer(typeof(State)).Deserialize(reader);
                foreach (string key in state.Keys)
                    _keys[key.Split(' ')[0]] = key.Split(' ')[1];
                foreach (TerminalTransaction transaction in state.Transactions)
                    _transactions[transaction.Id] = transaction;
            }
        }

        private void Save()
        {
            lock (_transactions)
                lock (_keys)
                    using (var writer = new StreamWriter(_stateFile))
                        new XmlSerializer(typeof(State)).Serialize(writer, new State
                        {
                            Keys = _keys.Select(key => key.Key + " " + key.Value).ToList(),
                            Transactions = _transactions.Values.ToList()
                        });
        }

        public static void Main(string[] args)
        {
            HttpListener listener = Start(int.Parse(args[0]), args.Length > 1 ? args[1] : "uploads");
            Console.WriteLine("Integration server stand-in on " + listener.Prefixes.First());
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string uploadFolder)
        {
            var server = new IntegrationServer(uploadFolder);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => server.Handle(context));
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                int status = 200;
                string answer;
                if (path[0] == "logs" && path.Length == 2)
                    answer = Upload(path[1], body);
                else if (path[0] == "terminals" && path.Length >= 3)
                {
                    answer = Terminal(path[1] + "/" + path[2], path.Skip(3).ToArray(), context.Request, HttpUtility.ParseQueryString(body), ref status);
                    Save();
                }
                else
                    answer = Refuse(404, "Not found", ref status);

                response.StatusCode = status;
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                // The listener has answered and closed this request itself.
            }
            finally
            {
                response.Close();
            }
        }

        private string Upload(string name, string body)
        {
            File.WriteAllText(Path.Combine(_uploadFolder, Path.GetFileName(name)), body);
            return string.Empty;
        }

        private string Terminal(string terminal, string[] path, HttpListenerRequest request, NameValueCollection form, ref int status)
        {
            string key;
            lock (_keys)
            {
                if (path.Length == 1 && path[0] == "pairing")
                {
                    _keys[terminal] = Guid.NewGuid().ToString("N");
                    return new XElement("pairing", new XAttribute("key", _keys[terminal])).ToString();
                }
                _keys.TryGetValue(terminal, out key);
            }
            if (path.Length == 0)
            {
                if (key == null || request.Headers["Terminal-Key"] != key)
                    return Refuse(403, "The terminal key is not valid, please pair again", ref status);
                string[] ids = terminal.Split('/');
                return new XElement("terminal", new XAttribute("name", "Terminal " + ids[1]),
                    new XAttribute("merchant-id", ids[0]), new XAttribute("terminal-id", ids[1])).ToString();
            }
            if (path[0] != "transactions")
                return Refuse(404, "Not found", ref status);
            if (path.Length == 1)
                return StartTransaction(terminal + "/" + form["id"], form, ref status);

            TerminalTransaction transaction;
            lock (_transactions)
                _transactions.TryGetValue(terminal + "/" + path[1], out transaction);
            if (transaction == null)
                return Refuse(410, "Transaction not found", ref status);

            lock (transaction)
            {
                if (path.Length == 2)
                    return Update(path[1], transaction);
                if (transaction.Status != "IN_PROGRESS")
                    return Refuse(409, "The transaction is complete", ref status);
                if (path[2] == "cancel")
                    Complete(transaction, "CANCELLED");
                else if (path[2] == "input" && transaction.Question != null)
                {
                    transaction.Account = form["input"];
                    Complete(transaction, "APPROVED");
                }
                else
                    return Refuse(409, "No question is waiting for an answer", ref status);
                return string.Empty;
            }
        }

        private string StartTransaction(string id, NameValueCollection form, ref int status)
        {
            long amount, cashOut;
            if (form["type"] != "Purchase" && form["type"] != "Refund")
                return Refuse(400, "Unknown transaction type '" + form["type"] + "'", ref status);
            if (!long.TryParse(form["amount"], out amount) || amount <= 0 || !long.TryParse(form["cashout"], out cashOut) || cashOut < 0)
                return Refuse(400, "Invalid amount", ref status);

            lock (_transactions)
                _transactions[id] = new TerminalTransaction { Id = id, Type = form["type"], Amount = amount, CashOut = cashOut, Messages = { "Present card" } };
            status = 201;
            return string.Empty;
        }

        /// <summary>
        /// Holds the update until the transaction changes or about a second passes; a card is
        /// taken after a second of "Present card".
        /// </summary>
        private string Update(string id, TerminalTransaction transaction)
        {
            if (!transaction.Changed && !Monitor.Wait(transaction, 1000) && transaction.Status == "IN_PROGRESS" && transaction.Question == null)
            {
                if (transaction.Type == "Purchase")
                    transaction.Question = "Select account";
                else
                    Complete(transaction, "APPROVED");
            }
            transaction.Changed = false;

            var xml = new XElement("transaction", new XAttribute("id", id), new XAttribute("status", transaction.Status),
                new XElement("messages", transaction.Messages.Select(m => new XElement("message", new XAttribute("text", m)))));
            if (transaction.Question != null)
                xml.Add(new XElement("question", new XAttribute("text", transaction.Question),
                    new[] { "Cheque", "Savings", "Credit" }.Select(o => new XElement("option", new XAttribute("value", o)))));
            if (transaction.Receipt != null)
                xml.Add(new XElement("receipts", new XElement("receipt", new XAttribute("signature-required", "false"), transaction.Receipt)));
            if (transaction.Result != null)
                xml.Add(new XElement("result", transaction.Result));
            return xml.ToString();
        }

        private static void Complete(TerminalTransaction transaction, string result)
        {
            transaction.Result = result;
            transaction.Status = "COMPLETE";
            transaction.Question = null;
            transaction.Messages.Add(result);
            if (result == "APPROVED")
            {
                var receipt = new StringBuilder(transaction.Type.ToUpper() + "\nAmount: " + Dollars(transaction.Amount) + "\n");
                if (transaction.Type == "Purchase")
                    receipt.Append("Cash out: " + Dollars(transaction.CashOut) + "\nAccount: " + transaction.Account + "\n");
                transaction.Receipt = receipt.Append(result).ToString();
            }
            transaction.Changed = true;
            Monitor.PulseAll(transaction);
        }

        private static string Dollars(long cents)
        {
            return "$" + (cents / 100m).ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string Refuse(int code, string message, ref int status)
        {
            status = code;
            return message;
        }
    }
}
