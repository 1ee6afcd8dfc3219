// Stands in for the mail server the app's EmailController sends to (System.Net.Mail.SmtpClient,
// no TLS, no authentication): enough SMTP for SmtpClient (EHLO/HELO, MAIL FROM, RCPT TO, DATA,
// QUIT). Each mail's sender, recipients, subject and body are logged, decoded the way SmtpClient
// writes them (RFC 2047 encoded-words, a base64 or quoted-printable body).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Welradex.Services
{
    class SmtpServer
    {
        readonly Action<string> log;
        TcpListener listener;

        public SmtpServer(Action<string> log)
        {
            this.log = log;
        }

        /// <summary>Starts on a free loopback port and returns it.</summary>
        public int Start()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "stand-in SMTP" }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            try { listener.Stop(); } catch (Exception) { }
        }

        void Loop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; } // stopped
                ThreadPool.QueueUserWorkItem(_ => Session(client));
            }
        }

        void Session(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try { Converse(stream); }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }

        void Converse(Stream stream)
        {
            Reply(stream, "220 127.0.0.1 stand-in mail server ready");
            string from = "";
            var to = new List<string>();
            while (true)
            {
                string line = ReadLine(stream);
                if (line == null) return;
                string verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                switch (verb)
                {
                    case "EHLO":
                    case "HELO":
                        Reply(stream, "250 127.0.0.1");
                        break;
                    case "MAIL":
                        from = Address(line);
                        to.Clear();
                        Reply(stream, "250 OK");
                        break;
                    case "RCPT":
                        to.Add(Address(line));
                        Reply(stream, "250 OK");
                        break;
                    case "DATA":
                        Reply(stream, "354 end data with <CR><LF>.<CR><LF>");
                        string message = ReadData(stream);
                        if (message == null) return;
                        LogMail(from, to, message);
                        Reply(stream, "250 OK queued");
                        break;
                    case "QUIT":
                        Reply(stream, "221 bye");
                        return;
                    default:
                        Reply(stream, "502 command not implemented");
                        break;
                }
            }
        }

        static string Address(string line)
        {
            int colon = line.IndexOf(':');
            string rest = colon < 0 ? "" : line.Substring(colon + 1).Trim();
            int space = rest.IndexOf(' ');   // drop parameters like BODY=8BITMIME
            if (space >= 0) rest = rest.Substring(0, space);
            return rest.Trim('<', '>');
        }

        static void Reply(Stream stream, string line)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(line + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        /// <summary>Reads one line, bytes kept as Latin-1 chars so 8-bit content survives; null at end.</summary>
        static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0) return bytes.Count == 0 ? null : Encoding.Latin1.GetString(bytes.ToArray());
                if (b == '\n') break;
                bytes.Add((byte)b);
            }
            if (bytes.Count > 0 && bytes[bytes.Count - 1] == '\r') bytes.RemoveAt(bytes.Count - 1);
            return Encoding.Latin1.GetString(bytes.ToArray());
        }

        /// <summary>Reads the message until the line holding a single dot, undoing dot-stuffing.</summary>
        static string ReadData(Stream stream)
        {
            var sb = new StringBuilder();
            while (true)
            {
                string line = ReadLine(stream);
                if (line == null) return null;
                if (line == ".") return sb.ToString();
                if (line.StartsWith("..")) line = line.Substring(1);
                sb.Append(line).Append("\r\n");
            }
        }

        void LogMail(string from, List<string> to, string message)
        {
            string headerText, body;
            SplitHeaders(message, out headerText, out body);
            var headers = ParseHeaders(headerText);
            string subject;
            headers.TryGetValue("subject", out subject);
            log("[mail] from " + from + " to " + string.Join(", ", to)
                + " | subject: " + DecodeEncodedWords(subject ?? "")
                + " | body: " + DecodeBody(headers, body).Trim());
        }

        static void SplitHeaders(string part, out string headers, out string body)
        {
            int end = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (part.StartsWith("\r\n")) { headers = ""; body = part.Substring(2); }
            else if (end < 0) { headers = part; body = ""; }
            else { headers = part.Substring(0, end); body = part.Substring(end + 4); }
        }

        /// <summary>Header names lower-cased; folded lines joined.</summary>
        static Dictionary<string, string> ParseHeaders(string text)
        {
            var result = new Dictionary<string, string>();
            string name = null;
            foreach (var line in text.Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.Length > 0 && (line[0] == ' ' || line[0] == '\t'))
                {
                    if (name != null) result[name] += "\r\n" + line;
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon <= 0) { name = null; continue; }
                name = line.Substring(0, colon).Trim().ToLowerInvariant();
                result[name] = line.Substring(colon + 1).TrimStart();
            }
            return result;
        }

        static readonly Regex EncodedWord = new Regex(@"=\?([^?]+)\?([BbQq])\?([^?]*)\?=");
        static readonly Regex BetweenWords = new Regex(@"(\?=)\s+(=\?)");

        /// <summary>Decodes RFC 2047 encoded-words, unfolding first; adjacent words are joined (their
        /// bytes decoded together, so a character split across two words survives). Plain 8-bit
        /// header text is taken as UTF-8.</summary>
        static string DecodeEncodedWords(string value)
        {
            value = BetweenWords.Replace(value.Replace("\r\n", ""), "$1$2");
            var sb = new StringBuilder();
            var pending = new List<byte>();
            string pendingCharset = null;
            int at = 0;
            foreach (Match m in EncodedWord.Matches(value))
            {
                if (m.Index > at || (pendingCharset != null && !string.Equals(pendingCharset, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)))
                    Flush(sb, pending, ref pendingCharset);
                if (m.Index > at) sb.Append(FromBytes(Encoding.Latin1.GetBytes(value.Substring(at, m.Index - at)), "utf-8"));
                pending.AddRange(m.Groups[2].Value.ToUpperInvariant() == "B"
                    ? Convert.FromBase64String(m.Groups[3].Value)
                    : QuotedPrintable(m.Groups[3].Value.Replace('_', ' ')));
                pendingCharset = m.Groups[1].Value;
                at = m.Index + m.Length;
            }
            Flush(sb, pending, ref pendingCharset);
            sb.Append(FromBytes(Encoding.Latin1.GetBytes(value.Substring(at)), "utf-8"));
            return sb.ToString();
        }

        static void Flush(StringBuilder sb, List<byte> pending, ref string charset)
        {
            if (charset != null) sb.Append(FromBytes(pending.ToArray(), charset));
            pending.Clear();
            charset = null;
        }

        /// <summary>The text of a single-part body, in its transfer encoding and charset.</summary>
        static string DecodeBody(Dictionary<string, string> headers, string body)
        {
            string type;
            headers.TryGetValue("content-type", out type);
            type = (type ?? "text/plain").Replace("\r\n", " ");
            string encoding;
            headers.TryGetValue("content-transfer-encoding", out encoding);
            encoding = (encoding ?? "").Trim().ToLowerInvariant();
            byte[] bytes;
            if (encoding == "base64")
                bytes = Convert.FromBase64String(Regex.Replace(body, @"\s", ""));
            else if (encoding == "quoted-printable")
                bytes = QuotedPrintable(Regex.Replace(body, "=\r\n", ""));
            else
                bytes = Encoding.Latin1.GetBytes(body);
            return FromBytes(bytes, Parameter(type, "charset") ?? "us-ascii");
        }

        static string Parameter(string headerValue, string name)
        {
            var m = Regex.Match(headerValue, @";\s*" + name + @"\s*=\s*(""([^""]*)""|[^;\s]+)", RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            return m.Groups[2].Success ? m.Groups[2].Value : m.Groups[1].Value;
        }

        static byte[] QuotedPrintable(string text)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=' && i + 2 < text.Length && IsHex(text[i + 1]) && IsHex(text[i + 2]))
                {
                    bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else bytes.Add((byte)text[i]);
            }
            return bytes.ToArray();
        }

        static bool IsHex(char c)
        {
            return Uri.IsHexDigit(c);
        }

        static string FromBytes(byte[] bytes, string charset)
        {
            Encoding encoding;
            try { encoding = Encoding.GetEncoding(charset.Trim()); }
            catch (ArgumentException) { encoding = Encoding.UTF8; }
            // 7-bit declared but 8-bit sent: take it as UTF-8 rather than garble it
            if (encoding.CodePage == 20127) encoding = Encoding.UTF8;
            return encoding.GetString(bytes);
        }
    }
}
