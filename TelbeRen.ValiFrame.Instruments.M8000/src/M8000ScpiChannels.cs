/*
 * Turns the settings of an M8000 module or channel into parameter objects whose Get and Set become
 * SCPI text sent through the shared VFAgM8000. Each parameter names its target by placing the
 * identifier in quotes after the header. While the system is offline, a parameter keeps the last
 * value set in memory instead of sending it. Commands without a value are wrapped as Action
 * delegates that send only while connected. The per-module and per-channel classes build all their
 * parameters once, in the constructor, and the model-named subclasses add nothing to their base.
 */
using System;
using System.Globalization;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// A setting of one module or channel: sent as "HEADER 'id',value" and read with "HEADER? 'id'"
    /// (",MIN"/",MAX" for the range) through the system. While the system is offline a set value
    /// is kept and read back instead.
    /// </summary>
    public class M8000ScpiParameter<T> : IInstrumentParameterWithRange<T>
    {
        protected readonly VFAgM8000 m_System;
        private readonly string m_Header;
        private readonly string m_Identifier;
        /// <summary>
        /// Held separately by each parameter object and equal to default(T) until the first offline
        /// Set, so it reads false, 0, null or the first enum member. Nothing in this class sends it
        /// later.
        /// </summary>
        private T m_OfflineValue;

        public M8000ScpiParameter(VFAgM8000 system, string header, string identifier)
        {
            m_System = system;
            m_Header = header;
            m_Identifier = identifier;
        }

        /// <summary>
        /// Get, GetMin and GetMax differ only in the suffix; offline, all three return the same
        /// kept value, so a range read offline has equal minimum and maximum.
        /// </summary>
        public T Get() => Read("");
        public T GetMin() => Read(",MIN");
        public T GetMax() => Read(",MAX");

        public void Set(T value)
        {
            if (!m_System.Connected)
            {
                m_OfflineValue = value;
                return;
            }

            // A bool is sent as 1 or 0. Any other value is formatted with the invariant culture,
            // so the double 2.5e9 becomes "2500000000" and an enum becomes its member name, e.g.
            // ":SYST:MUX:MODE 'M2',BOTH".
            string text = value is bool state ? (state ? "1" : "0") : Convert.ToString(value, CultureInfo.InvariantCulture);
            m_System.SendCommand($"{m_Header} '{m_Identifier}',{text}");
        }

        private T Read(string suffix)
        {
            // The suffix follows the quoted identifier, as in ":SOUR:INT:RAND:AMPL?
            // 'M1.DataOut',MAX"; nothing is queried while offline.
            return m_System.Connected ? Query($"{m_Header}? '{m_Identifier}'{suffix}") : m_OfflineValue;
        }

        /// <summary>
        /// Sends the query and reads the reply as a bool, a number or the text itself.
        /// </summary>
        protected virtual T Query(string query)
        {
            // T is matched exactly, so only bool and double get a typed read, with the header
            // passed as the name of the value. Every other T is cast from the reply text, which
            // succeeds only when T is string.
            if (typeof(T) == typeof(bool)) return (T)(object)m_System.QueryBool(m_Header, query);
            if (typeof(T) == typeof(double)) return (T)(object)m_System.QueryDouble(m_Header, query);
            return (T)(object)m_System.QueryString(query);
        }
    }

    /// <summary>
    /// An enum setting, sent by member name; the reply may be the short form.
    /// </summary>
    public class M8000ScpiEnumParameter<T> : M8000ScpiParameter<T> where T : struct
    {
        public M8000ScpiEnumParameter(VFAgM8000 system, string header, string identifier) : base(system, header, identifier) { }

        protected override T Query(string query)
        {
            // Set is inherited, so the member name goes out as declared; only the reply text is
            // parsed back into a member here.
            return VFUtilities.ParseScpiStringToEnum<T>(m_System.QueryString(query));
        }
    }

    public class M8062AScpiModule
    {
        public IInstrumentParameter<M8000MuxModeE> MuxMode { get; }

        /// <summary>
        /// Reply such as BOTH,"M1","&lt;VISA resource&gt;".
        /// </summary>
        public IInstrumentParameter<string> MuxState { get; }

        public M8062AScpiModule(VFAgM8000 system, string identifier)
        {
            // Both parameters address the mux module by its identifier; MuxState is returned as
            // raw reply text.
            MuxMode = new M8000ScpiEnumParameter<M8000MuxModeE>(system, ":SYST:MUX:MODE", identifier);
            MuxState = new M8000ScpiParameter<string>(system, ":SYST:MUX:STAT", identifier);
        }
    }

    /// <summary>
    /// SCPI access of an AWG module.
    /// </summary>
    public class M819xAScpiModule
    {
        public IInstrumentParameter<M8000MemoryConfigurationE> MemoryConfiguration { get; }

        public M819xAScpiModule(VFAgM8000 system, string identifier)
        {
            MemoryConfiguration = new M8000ScpiEnumParameter<M8000MemoryConfigurationE>(system, ":SOUR:MEM:CONF", identifier);
        }
    }

    public class M8054AScpiModule : M819xAScpiModule
    {
        public M8054AScpiModule(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }

    public class M8194AScpiModule : M819xAScpiModule
    {
        public M8194AScpiModule(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }

    public class M8195AScpiModule : M819xAScpiModule
    {
        public M8195AScpiModule(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }

    public class M8196AScpiModule : M819xAScpiModule
    {
        public M8196AScpiModule(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }

    /// <summary>
    /// SCPI access of an AWG data output.
    /// </summary>
    public class M819xAScpiChannel : ISignalStateScpiChannel, IAmplifierScpiChannel, IMultitoneSinusoidalInterferenceScpiChannel
    {
        private readonly M8000ScpiParameter<double>[] m_ToneFrequencies;
        private readonly M8000ScpiParameter<double>[] m_ToneAmplitudes;

        public IInstrumentParameter<M8000MultiChannelCouplingE> ChannelCoupling { get; }
        public IInstrumentParameter<bool> RandomInterferenceOutputState { get; }
        public IInstrumentParameter<InterferenceMode> RandomInterferenceMode { get; }
        public IInstrumentParameterWithRange<double> RandomInterferenceAmplitude { get; }
        public IInstrumentParameterWithRange<double> RandomInterferenceHighestFrequency { get; }
        public IInstrumentParameterWithRange<double> RandomInterferenceLowestFrequency { get; }
        public IInstrumentParameterWithRange<double> RandomInterferenceCrestFactor { get; }
        public IInstrumentParameter<M8000CrestFactorUnitE> RandomInterferenceCrestFactorUnit { get; }
        public IInstrumentParameter<double> SinusoidalInterferenceFrequency { get; }
        public IInstrumentParameterWithRange<double> MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor { get; }

        public M819xAScpiChannel(VFAgM8000 system, string identifier)
        {
            // Local helper so each numeric setting of the channel becomes a double parameter with
            // the same system and identifier, differing only in its header.
            M8000ScpiParameter<double> Number(string header) => new M8000ScpiParameter<double>(system, header, identifier);

            ChannelCoupling = new M8000ScpiEnumParameter<M8000MultiChannelCouplingE>(system, ":SOUR:COUP", identifier);
            RandomInterferenceOutputState = new M8000ScpiParameter<bool>(system, ":SOUR:INT:RAND:STAT", identifier);
            RandomInterferenceMode = new M8000ScpiEnumParameter<InterferenceMode>(system, ":SOUR:INT:RAND:MODE", identifier);
            RandomInterferenceAmplitude = Number(":SOUR:INT:RAND:AMPL");
            RandomInterferenceHighestFrequency = Number(":SOUR:INT:RAND:FREQ:HIGH");
            RandomInterferenceLowestFrequency = Number(":SOUR:INT:RAND:FREQ:LOW");
            RandomInterferenceCrestFactor = Number(":SOUR:INT:RAND:CFAC");
            RandomInterferenceCrestFactorUnit = new M8000ScpiEnumParameter<M8000CrestFactorUnitE>(system, ":SOUR:INT:RAND:CFAC:UNIT", identifier);
            SinusoidalInterferenceFrequency = Number(":SOUR:INT:SIN:FREQ");
            MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor = Number(":SOUR:INT:SIN:ACOR");
            // Tone 1 sits at index 0 and tone 2 at index 1, matching the lookups in ToneFrequency
            // and ToneAmplitude.
            m_ToneFrequencies = new[] { Number(":SOUR:INT:SIN:TONE1:FREQ"), Number(":SOUR:INT:SIN:TONE2:FREQ") };
            m_ToneAmplitudes = new[] { Number(":SOUR:INT:SIN:TONE1:AMPL"), Number(":SOUR:INT:SIN:TONE2:AMPL") };
        }

        /// <summary>
        /// The tone number is 1-based: 1 maps to index 0, 2 to index 1, and 0 or 3 throws
        /// IndexOutOfRangeException. Every call for a given tone returns the same parameter object.
        /// </summary>
        public IInstrumentParameterWithRange<double> ToneFrequency(int tone) => m_ToneFrequencies[tone - 1];
        public IInstrumentParameterWithRange<double> ToneAmplitude(int tone) => m_ToneAmplitudes[tone - 1];
    }

    public class M8054AScpiChannel : M819xAScpiChannel
    {
        public M8054AScpiChannel(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }

    public class M8194AScpiChannel : M819xAScpiChannel
    {
        public M8194AScpiChannel(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }

    public class M8195AScpiChannel : M819xAScpiChannel
    {
        public M8195AScpiChannel(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }

    public class M8196AScpiChannel : M819xAScpiChannel
    {
        public M8196AScpiChannel(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }

    /// <summary>
    /// SCPI access of an AWG module's System channel; nothing is sent while offline.
    /// </summary>
    public class M819xASystemScpiChannel
    {
        private readonly IInstrumentParameter<bool> m_ApplyPending;

        public IInstrumentParameter<bool> AutoUpdate { get; }

        /// <summary>
        /// Applies the settings made while auto update is off.
        /// </summary>
        public Action Apply { get; }

        public M819xASystemScpiChannel(VFAgM8000 system, string identifier)
        {
            AutoUpdate = new M8000ScpiParameter<bool>(system, ":SYST:AUTO:UPD", identifier);
            m_ApplyPending = new M8000ScpiParameter<bool>(system, ":SYST:APPL:PEND", identifier);
            // Captures system and identifier, so each call sends, for example, ":SYST:APPL
            // 'M1.System'", and only while connected.
            Apply = () => system.SendIfConnected($":SYST:APPL '{identifier}'");
        }

        public bool IsApplyPending()
        {
            // While offline this returns the kept value, which stays false because nothing in this
            // class sets it.
            return m_ApplyPending.Get();
        }
    }

    public class M8000DataInScpiChannel : IDataInScpiChannel
    {
        public IInstrumentParameter<M8000ClockTypeE> ClockSource { get; }

        public M8000DataInScpiChannel(VFAgM8000 system, string identifier)
        {
            // Subclasses such as M8046AScpiChannel add their own parameters on top of this clock
            // source, using the same identifier.
            ClockSource = new M8000ScpiEnumParameter<M8000ClockTypeE>(system, ":INP:CLOC:SOUR", identifier);
        }
    }

    public class M8046AScpiChannel : M8000DataInScpiChannel, IComparatorScpiChannel, IComparatorSensitivityScpiChannel,
        IInputEqualizationIntegerScpiChannel, ICdrCustomizableScpiChannel
    {
        public IInstrumentParameterWithRange<double> InputEqualization { get; }
        public IInstrumentParameter<bool> FollowSystemClock { get; }
        public IInstrumentParameter<double> SymbolRate { get; }

        public M8046AScpiChannel(VFAgM8000 system, string identifier) : base(system, identifier)
        {
            InputEqualization = new M8000ScpiParameter<double>(system, ":INP:EQU:LEV", identifier);
            FollowSystemClock = new M8000ScpiParameter<bool>(system, ":INP:CDR:FSYS", identifier);
            SymbolRate = new M8000ScpiParameter<double>(system, ":INP:CDR:SRAT", identifier);
        }
    }

    /// <summary>
    /// SCPI access of a clock generator.
    /// </summary>
    public class M8041AClkGenScpiChannel
    {
        /// <summary>
        /// Sends the command that detects the clock multiplier frequency (nothing while offline).
        /// </summary>
        public Action DetectClkMultiplierFrequency { get; }

        public M8041AClkGenScpiChannel(VFAgM8000 system, string identifier)
        {
            // With the identifier "M1.ClkGen", this sends ":SOUR:CMUL:FREQ:DET 'M1.ClkGen'".
            DetectClkMultiplierFrequency = () => system.SendIfConnected($":SOUR:CMUL:FREQ:DET '{identifier}'");
        }
    }

    public class M8045AClkGenScpiChannel : M8041AClkGenScpiChannel
    {
        public M8045AClkGenScpiChannel(VFAgM8000 system, string identifier) : base(system, identifier) { }
    }
}
