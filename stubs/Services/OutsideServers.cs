// Stands in for the outside servers the app reaches over the network: the SMS gateway
// (shamelsms.net), OneSignal's REST API, the company's image server and the mail server.
// Both listeners run on this machine's loopback on free ports; what they receive is kept in Log
// and written to the console, one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Welradex.Services
{
    public class OutsideServers : IDisposable
    {
        readonly object gate = new object();
        readonly List<string> log = new List<string>();
        HttpServices http;
        SmtpServer smtp;

        /// <summary>Base address of the HTTP listener, like "http://127.0.0.1:PORT" (no trailing slash).
        /// The SMS gateway is HttpURL + "/api/httpSms.aspx", OneSignal is HttpURL + "/api/v1/notifications",
        /// the image server is HttpURL itself.</summary>
        public string HttpURL { get; private set; }

        /// <summary>Host of the mail server: "127.0.0.1".</summary>
        public string SmtpHost { get { return "127.0.0.1"; } }

        /// <summary>Port of the SMTP listener.</summary>
        public int SmtpPort { get; private set; }

        /// <summary>The folder pictures are served from (the images folder beside this assembly).</summary>
        public string ImagesFolder { get; private set; }

        /// <summary>A copy of what was received so far, each entry one line with its prefix
        /// ("[sms] ", "[push] ", "[mail] ", "[image] ").</summary>
        public List<string> Log
        {
            get { lock (gate) return new List<string>(log); }
        }

        /// <summary>Binds both listeners on free loopback ports and starts answering.</summary>
        public void Start()
        {
            if (http != null) return;
            ImagesFolder = Path.Combine(AppContext.BaseDirectory, "images");
            http = new HttpServices(ImagesFolder, Add);
            HttpURL = http.Start();
            smtp = new SmtpServer(Add);
            SmtpPort = smtp.Start();
        }

        /// <summary>Waits until an entry containing <paramref name="text"/> is in the log and returns it,
        /// or null after the timeout (the SMS is sent without waiting for the answer).</summary>
        public string WaitFor(string text, int timeoutMilliseconds = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            lock (gate)
            {
                while (true)
                {
                    foreach (var line in log)
                        if (line.Contains(text)) return line;
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return null;
                    Monitor.Wait(gate, left);
                }
            }
        }

        /// <summary>Forgets what was received so far.</summary>
        public void ClearLog()
        {
            lock (gate) log.Clear();
        }

        void Add(string line)
        {
            line = line.Replace("\r\n", " / ").Replace('\r', ' ').Replace("\n", " / ");
            lock (gate)
            {
                log.Add(line);
                Monitor.PulseAll(gate);
            }
            Console.Out.WriteLine(line);
        }

        public void Dispose()
        {
            if (http != null) http.Stop();
            if (smtp != null) smtp.Stop();
            http = null;
            smtp = null;
        }

        internal static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
