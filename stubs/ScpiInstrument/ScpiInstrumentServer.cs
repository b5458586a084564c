// Stand-in for the instruments (M8020A, 81134A, BIT-2100, noise generator AWG): a generic SCPI
// device on 127.0.0.1 that keeps what is set and answers queries from that and from its presets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace ScpiInstrument
{
    public class ScpiInstrumentServer : IDisposable
    {
        private readonly Dictionary<string, string> m_Store = new Dictionary<string, string>();
        private readonly List<string> m_Received = new List<string>();
        private readonly TcpListener m_Listener;

        /// <param name="presets">QUERY=REPLY lines: what the instrument reports before anything is set.</param>
        /// <param name="port">0 takes a free port.</param>
        public ScpiInstrumentServer(IEnumerable<string> presets, int port)
        {
            foreach (string line in presets.Where(l => l.Contains("=")))
            {
                int split = line.IndexOf('=');
                m_Store[Key(line.Substring(0, split))] = line.Substring(split + 1);
            }
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)m_Listener.LocalEndpoint).Port;

        /// <summary>The address the drivers connect to.</summary>
        public string Address => $"TCPIP::127.0.0.1::{Port}::SOCKET";

        /// <summary>Every line received so far, in order.</summary>
        public List<string> Received
        {
            get { lock (m_Store) return m_Received.ToList(); }
        }

        public Action<string> Log;

        public void Dispose()
        {
            m_Listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_Listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var reader = new StreamReader(client.GetStream());
                    var writer = new StreamWriter(client.GetStream()) { NewLine = "\n", AutoFlush = true };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string reply = Handle(line.Trim());
                        if (reply != null) writer.WriteLine(reply);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// "HEADER a,b,v" stores v under "HEADER a,b"; "HEADER? a,b" answers what is stored there,
        /// or an empty line. A "{QUERY}" in a reply is replaced by what is stored under that query.
        /// </summary>
        private string Handle(string line)
        {
            if (line.Length == 0) return null;
            Log?.Invoke(line);
            lock (m_Store)
            {
                m_Received.Add(line);
                string header = line.Split(' ')[0];
                if (header.Contains("?"))
                    return Regex.Replace(Stored(line), @"\{([^}]*)\}", match => Stored(match.Groups[1].Value));

                string arguments = line.Substring(header.Length).Trim();
                if (arguments.Length > 0)
                {
                    int last = arguments.LastIndexOf(',');
                    m_Store[Key(header + " " + (last < 0 ? "" : arguments.Substring(0, last)))] = arguments.Substring(last + 1).Trim();
                }
                return null;
            }
        }

        private string Stored(string query)
        {
            return m_Store.TryGetValue(Key(query), out string reply) ? reply : "";
        }

        private static string Key(string text)
        {
            text = text.Trim();
            int space = text.IndexOf(' ');
            string header = (space < 0 ? text : text.Substring(0, space)).Replace("?", "").TrimStart(':').ToUpperInvariant();
            string arguments = space < 0 ? "" : string.Join(",", text.Substring(space + 1).Split(',').Select(a => a.Trim()));
            return arguments.Length == 0 ? header : header + " " + arguments;
        }

        /// <summary>
        /// ScpiInstrument.exe &lt;presets file&gt; [port, 5025 by default]
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ScpiInstrument.exe <presets file> [port]");
                Environment.Exit(2);
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 5025;
            using (var server = new ScpiInstrumentServer(File.ReadAllLines(args[0]), port))
            {
                server.Log = Console.WriteLine;
                Console.WriteLine($"Listening on 127.0.0.1:{server.Port}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
