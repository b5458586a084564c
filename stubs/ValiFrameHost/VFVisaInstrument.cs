// Stand-in for the host application's VISA instrument base: VISA is replaced by a raw TCP socket,
// so only TCPIP[n]::host::port::SOCKET addresses connect; lines end in '\n'.
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace TelbeRen.ValiFrame.Base
{
    public class VFInstrumentException : Exception
    {
        public VFInstrumentException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class VFVisaInstrument : IVFComponentClass
    {
        protected VFString m_model = new VFString("Model", "");
        protected VFString m_company = new VFString("Company", "");
        private readonly object m_Lock = new object();
        private TcpClient m_Client;
        private StreamReader m_Reader;
        private StreamWriter m_Writer;

        public VFVisaInstrument(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Model => m_model.Value;
        public bool Connected => m_Client != null;
        public string DefaultNoErrorString { get; set; }

        public virtual void OnCreate()
        {
        }

        public virtual void Connect(string address, TimeSpan timeOut, bool queryIdentity, bool performReset)
        {
            Close();
            Match match = Regex.Match(address, @"^TCPIP\d*::([^:]+)::(\d+)::SOCKET$", RegexOptions.IgnoreCase);
            if (!match.Success)
                throw new VFInstrumentException($"Address '{address}' is not supported; use TCPIP::<host>::<port>::SOCKET.", null);

            var client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(match.Groups[1].Value, int.Parse(match.Groups[2].Value)).Wait(timeOut))
                    throw new TimeoutException("No answer within " + timeOut);
            }
            catch (Exception ex)
            {
                client.Close();
                throw new VFInstrumentException($"Could not connect to '{address}' ({ex.GetBaseException().Message})", ex);
            }
            client.ReceiveTimeout = (int)timeOut.TotalMilliseconds;
            NetworkStream stream = client.GetStream();
            m_Reader = new StreamReader(stream);
            m_Writer = new StreamWriter(stream) { NewLine = "\n", AutoFlush = true };
            m_Client = client;

            if (queryIdentity)
            {
                string[] identity = QueryString("*IDN?").Split(',');
                m_company.Value = identity[0].Trim();
                if (identity.Length > 1) m_model.Value = identity[1].Trim();
            }
            if (performReset) Reset();
        }

        public virtual void Disconnect()
        {
            Close();
        }

        private void Close()
        {
            lock (m_Lock)
            {
                m_Client?.Close();
                m_Client = null;
            }
        }

        public virtual void Reset()
        {
            SendCommand("*RST");
        }

        public virtual bool SelfTest()
        {
            return QueryInt("Self Test", "*TST?") == 0;
        }

        public void SendCommand(string command)
        {
            lock (m_Lock)
            {
                Write(command);
            }
        }

        public string QueryString(string query)
        {
            lock (m_Lock)
            {
                Write(query);
                try
                {
                    string reply = m_Reader.ReadLine();
                    if (reply == null) throw new IOException("The instrument closed the connection.");
                    return reply.TrimEnd('\r');
                }
                catch (IOException ex)
                {
                    throw new VFInstrumentException($"No reply to '{query}' ({ex.Message})", ex);
                }
            }
        }

        public int QueryInt(string name, string query)
        {
            return (int)Math.Round(QueryDouble(name, query));
        }

        /// <summary>
        /// Reads the number at the start of the reply; a unit behind it (V, s) is passed over.
        /// </summary>
        public double QueryDouble(string name, string query)
        {
            string reply = QueryString(query);
            Match match = Regex.Match(reply, @"^\s*[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?");
            if (!match.Success)
                throw new VFInstrumentException($"{name}: '{reply}' is not a number.", null);
            return double.Parse(match.Value, CultureInfo.InvariantCulture);
        }

        public bool QueryBool(string name, string query)
        {
            string reply = QueryString(query).Trim().ToUpperInvariant();
            if (reply == "ON" || reply == "TRUE") return true;
            if (reply == "OFF" || reply == "FALSE") return false;
            if (double.TryParse(reply, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)) return value != 0;
            throw new VFInstrumentException($"{name}: '{reply}' is not a boolean.", null);
        }

        private void Write(string line)
        {
            if (m_Client == null)
                throw new VFInstrumentException($"{Name} is not connected; '{line}' was not sent.", null);
            try
            {
                m_Writer.WriteLine(line);
            }
            catch (IOException ex)
            {
                throw new VFInstrumentException($"Could not send '{line}' ({ex.Message})", ex);
            }
        }
    }

    /// <summary>
    /// One channel of an instrument; it talks through its parent.
    /// </summary>
    public class VFVisaInstrumentChannel
    {
        protected VFVisaInstrument m_Parent;
        protected int m_Channel;

        public VFVisaInstrumentChannel(VFVisaInstrument parent, int channel)
        {
            m_Parent = parent;
            m_Channel = channel;
        }

        public VFVisaInstrument Parent => m_Parent;

        public void SendCommand(string command) => m_Parent.SendCommand(command);
        public double QueryDouble(string name, string query) => m_Parent.QueryDouble(name, query);
        public bool QueryBool(string name, string query) => m_Parent.QueryBool(name, query);
    }
}
