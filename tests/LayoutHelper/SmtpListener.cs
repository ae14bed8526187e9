using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LayoutHelperTests
{
    /// <summary>
    /// A loopback SMTP listener of the tests: accepts every command and keeps each message's
    /// envelope and data. The first FailFirst transactions are refused at MAIL FROM.
    /// </summary>
    public class SmtpListener : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Thread thread;
        public readonly List<string> Messages = new List<string>();
        public readonly List<string> Recipients = new List<string>();
        public int FailFirst;
        public int Refused;

        public SmtpListener()
        {
            listener.Start();
            thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
                        writer.NewLine = "\r\n";
                        writer.AutoFlush = true;
                        writer.WriteLine("220 localhost test listener");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string cmd = line.ToUpperInvariant();
                            if (cmd.StartsWith("EHLO") || cmd.StartsWith("HELO"))
                                writer.WriteLine("250 localhost");
                            else if (cmd.StartsWith("MAIL FROM"))
                            {
                                if (Refused < FailFirst)
                                {
                                    Refused++;
                                    writer.WriteLine("451 try again later");
                                }
                                else
                                    writer.WriteLine("250 ok");
                            }
                            else if (cmd.StartsWith("RCPT TO"))
                            {
                                lock (Recipients) Recipients.Add(line.Substring(8).Trim());
                                writer.WriteLine("250 ok");
                            }
                            else if (cmd == "DATA")
                            {
                                writer.WriteLine("354 end with .");
                                StringBuilder data = new StringBuilder();
                                while ((line = reader.ReadLine()) != null && line != ".")
                                    data.AppendLine(line);
                                lock (Messages) Messages.Add(data.ToString());
                                writer.WriteLine("250 queued");
                            }
                            else if (cmd == "QUIT")
                            {
                                writer.WriteLine("221 bye");
                                break;
                            }
                            else
                                writer.WriteLine("250 ok");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // listener stopped
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
