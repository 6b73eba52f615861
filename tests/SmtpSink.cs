using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace ELUSBRT.Tests
{
    /// <summary>
    /// A mail server on 127.0.0.1:25 that keeps what it is sent: the mail exchanger that the test
    /// resolver (tests/run) gives for example.test.
    /// </summary>
    sealed class SmtpSink : IDisposable
    {
        readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 25);
        readonly List<string> m_Messages = new List<string>();

        public SmtpSink()
        {
            // The mail tests must not reach the machine's own resolver.
            Assert.Contains("nameserver 127.0.0.1", File.ReadAllText("/etc/resolv.conf"));
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Each message as received: its recipients, a blank line, then its data.
        /// </summary>
        public List<string> Messages
        {
            get { lock (m_Messages) return new List<string>(m_Messages); }
        }

        /// <summary>
        /// Waits until count messages have come, or ten seconds, and returns what has come.
        /// </summary>
        public List<string> WaitFor(int count)
        {
            DateTime deadline = DateTime.Now.AddSeconds(10);
            while (Messages.Count < count && DateTime.Now < deadline)
                Thread.Sleep(50);
            return Messages;
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = m_Listener.AcceptTcpClient())
                    using (StreamReader reader = new StreamReader(client.GetStream()))
                    using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                        Converse(reader, writer);
                }
            }
            catch (SocketException)
            {
                // Stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void Converse(StreamReader reader, StreamWriter writer)
        {
            string recipients = "";
            writer.WriteLine("220 localhost test sink");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string command = line.ToUpperInvariant();
                if (command.StartsWith("RCPT TO:"))
                    recipients += line.Substring(8).Trim() + "\n";
                if (command == "DATA")
                {
                    writer.WriteLine("354 end with .");
                    string data = "";
                    while ((line = reader.ReadLine()) != null && line != ".")
                        data += line + "\n";
                    lock (m_Messages)
                        m_Messages.Add(recipients + "\n" + data);
                    recipients = "";
                    writer.WriteLine("250 queued");
                }
                else if (command == "QUIT")
                {
                    writer.WriteLine("221 bye");
                    return;
                }
                else
                {
                    writer.WriteLine("250 ok");
                }
            }
        }

        public void Dispose()
        {
            m_Listener.Stop();
        }
    }
}
