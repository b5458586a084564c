/*
 * Wraps four M819xA-family AWG modules and their output channels around SCPI objects. Each
 * concrete module builds an SCPI module that supplies its memory configuration, and turns its list
 * of channel identifiers into channel objects in CreateChannels. The shared base M819xAModule then
 * narrows those channels by the "004" and "002" options, asking the user once when both are
 * present. It also derives from the current memory configuration whether a bound sequence can be
 * restarted. Each output channel forwards its signal, amplifier, coupling and interference
 * parameters to one SCPI channel, and a per-module system channel forwards auto-update and apply
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelbeRen.ValiFrame.Base.Services;
using TelbeRen.ValiFrame.Base.UserInteraction;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Concrete M819xA module; only its SCPI module type, out channel type and offline strings
    /// differ from the M8194A, M8195A and M8196A classes below, so a change to CreateChannels
    /// usually has to be made in all four.
    /// </summary>
    public class M8054AModule : M819xAModule, IM8000ConfigurableMemoryModule
    {
        private M8054AScpiModule m_ScpiModule;

        /// <summary>
        /// Overrides the abstract base property, so BoundSequenceCanBeRestarted and the
        /// interference extension methods read and write the instrument through this SCPI module.
        /// </summary>
        public override IInstrumentParameter<M8000MemoryConfigurationE> MemoryConfiguration { get { return m_ScpiModule.MemoryConfiguration; } }

        /// <summary>
        /// The base constructor runs before this body, so System and Identifier are already set
        /// when the SCPI module is built from them.
        /// </summary>
        public M8054AModule(VFAgM8000 system, string identifier, IEnumerable<string> options, IEnumerable<string> channelIdentifiers) : base("M8054A", system, identifier, options, channelIdentifiers)
        {
            m_ScpiModule = new M8054AScpiModule(System, Identifier);
        }

        /// <summary>
        /// Maps each entry of ChannelIdentifiers, in order, to at most one channel; a single
        /// unrecognized entry throws, and then no list is returned at all, so every identifier must
        /// be of a known kind.
        /// </summary>
        internal override IEnumerable<VFAgM8000Channel> CreateChannels()
        {
            List<VFAgM8000Channel> channels = new List<VFAgM8000Channel>();

            foreach (string channelIdentifier in ChannelIdentifiers)
            {
                // The full identifier is the module identifier, a dot and the entry, e.g. module
                // "M1" and entry "DataOut2" give "M1.DataOut2"; GetActiveChannels, SystemChannel
                // and GetDataOutChannel later find this module's channels by that prefix.
                string completeChannelIdentifier = Identifier + "." + channelIdentifier;

                // Any entry starting with DataOut, such as DataOut1 or DataOut4, becomes an output
                // channel; this test runs first, so it takes precedence over the later ones.
                if (channelIdentifier.StartsWith("DataOut"))
                {
                    channels.Add(new M8054AOutChannel(this, completeChannelIdentifier));
                }
                else if (channelIdentifier.StartsWith("ClkGen") ||
                         channelIdentifier.StartsWith("TrigIn") ||
                         channelIdentifier.StartsWith("EventIn") ||
                         channelIdentifier.StartsWith("EventConfig"))
                {
                    // ignored
                }
                else if (channelIdentifier.Equals("System"))
                {
                    // Only the exact entry "System" reaches this branch; the channel it creates is
                    // the one SystemChannel later finds with Single, so a second System entry
                    // would make that lookup throw.
                    channels.Add(new M819xASystemChannel(this, completeChannelIdentifier));
                }
                else
                {
                    // ClkGen, TrigIn, EventIn and EventConfig entries pass through the empty
                    // branch above without a channel; anything else ends here.
                    throw new Exception("Unknown channel type '" + completeChannelIdentifier + "'");
                }
            }

            return channels;
        }
        /// <summary>
        /// Comma-separated option list that contains "004", the entry IsFourChannelAwg tests for,
        /// and not "002".
        /// </summary>
        public static string OfflineOptions = "M8054A,004";
        /// <summary>
        /// Comma-separated list of one System and four DataOut identifiers, each prefixed with
        /// ModuleID.
        /// </summary>
        public static string OfflineIdentifiers = "ModuleID.System,ModuleID.DataOut1,ModuleID.DataOut2,ModuleID.DataOut3,ModuleID.DataOut4,";
    }

    /// <summary>
    /// Same channel mapping as M8054AModule, built on the M8194A SCPI module and out channel types.
    /// </summary>
    public class M8194AModule : M819xAModule, IM8000ConfigurableMemoryModule
    {
        private M8194AScpiModule m_ScpiModule;

        public override IInstrumentParameter<M8000MemoryConfigurationE> MemoryConfiguration { get { return m_ScpiModule.MemoryConfiguration; } }

        public M8194AModule(VFAgM8000 system, string identifier, IEnumerable<string> options, IEnumerable<string> channelIdentifiers)
        : base("M8194A", system, identifier, options, channelIdentifiers)
        {
            m_ScpiModule = new M8194AScpiModule(System, Identifier);
        }

        /// <summary>
        /// Besides DataOut and System entries, the ClkGen entry from this module's offline
        /// identifiers is accepted here and produces no channel.
        /// </summary>
        internal override IEnumerable<VFAgM8000Channel> CreateChannels()
        {
            List<VFAgM8000Channel> channels = new List<VFAgM8000Channel>();

            foreach (string channelIdentifier in ChannelIdentifiers)
            {
                string completeChannelIdentifier = Identifier + "." + channelIdentifier;

                if (channelIdentifier.StartsWith("DataOut"))
                {
                    channels.Add(new M8194AOutChannel(this, completeChannelIdentifier));
                }
                else if (channelIdentifier.StartsWith("ClkGen") ||
                         channelIdentifier.StartsWith("TrigIn") ||
                         channelIdentifier.StartsWith("EventIn") ||
                         channelIdentifier.StartsWith("EventConfig"))
                {
                    // ignored
                }
                else if (channelIdentifier.Equals("System"))
                {
                    channels.Add(new M819xASystemChannel(this, completeChannelIdentifier));
                }
                else
                {
                    throw new Exception("Unknown channel type '" + completeChannelIdentifier + "'");
                }
            }

            return channels;
        }
        /// <summary>
        /// Also lists "004", so GetActiveChannels keeps all four DataOut channels unless "002" is
        /// present as well.
        /// </summary>
        public static string OfflineOptions = "M8194A,004,0G6";
        /// <summary>
        /// Same identifiers as the M8054A list plus a ClkGen entry, a kind CreateChannels accepts
        /// without creating a channel.
        /// </summary>
        public static string OfflineIdentifiers = "ModuleID.System,ModuleID.DataOut1,ModuleID.DataOut2,ModuleID.DataOut3,ModuleID.DataOut4,ModuleID.ClkGen";
    }

    /// <summary>
    /// Output channel whose parameter properties forward to one M8194AScpiChannel; the interfaces
    /// it implements let generic code use it as a signal, amplifier, data, coupling or interference
    /// source.
    /// </summary>
    public class M8194AOutChannel : VFAgM8000Channel, IM8000SignalState, IM8000AmplifierOutChannel, IM8000DataOutChannel, IM8000MultitoneSinusoidalInterferenceSource, IM8000CouplingChannel, IM8000RandomInterferenceSource
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every property below reads from
        /// the same SCPI channel.
        /// </summary>
        private M8194AScpiChannel m_ScpiChannel;

        /// <summary>
        /// These three interface-typed properties return the same object, which therefore has to
        /// implement all three SCPI interfaces.
        /// </summary>
        public ISignalStateScpiChannel SignalStateScpiChannel { get { return m_ScpiChannel; } }
        public IAmplifierScpiChannel AmplifierChannel { get { return m_ScpiChannel; } }
        public IMultitoneSinusoidalInterferenceScpiChannel MultitoneSinusoidalInterferenceChannel { get { return m_ScpiChannel; } }

        /// <summary>
        /// Direct cast: throws InvalidCastException if the owning module does not implement
        /// IM8000ConfigurableMemoryModule; the M8194AModule passed by CreateChannels does.
        /// </summary>
        public IM8000ConfigurableMemoryModule CouplingModule { get { return (IM8000ConfigurableMemoryModule)Module; } }

        /// <summary>
        /// Also a direct cast, here to the M819xAModule base that offers SystemChannel and
        /// GetDataOutChannel.
        /// </summary>
        public M819xAModule AwgModule { get { return (M819xAModule)Module; } }

        public M8194AOutChannel(M8000Module module, string identifier)
        : base(module, identifier)
        {
            // Receives the full identifier, such as "M1.DataOut2", not the bare channel entry.
            m_ScpiChannel = new M8194AScpiChannel(System, identifier);
        }

        public IInstrumentParameter<M8000MultiChannelCouplingE> ChannelCoupling { get { return m_ScpiChannel.ChannelCoupling; } }
        public IInstrumentParameter<bool> RandomInterferenceOutputState { get { return m_ScpiChannel.RandomInterferenceOutputState; } }
        public IInstrumentParameter<InterferenceMode> RandomInterferenceMode { get { return m_ScpiChannel.RandomInterferenceMode; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceAmplitude { get { return m_ScpiChannel.RandomInterferenceAmplitude; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceHighestFrequency { get { return m_ScpiChannel.RandomInterferenceHighestFrequency; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceLowestFrequency { get { return m_ScpiChannel.RandomInterferenceLowestFrequency; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceCrestFactor { get { return m_ScpiChannel.RandomInterferenceCrestFactor; } }
        public IInstrumentParameter<M8000CrestFactorUnitE> RandomInterferenceCrestFactorUnit { get { return m_ScpiChannel.RandomInterferenceCrestFactorUnit; } }

        public IInstrumentParameter<double> SinusoidalInterferenceFrequency { get { return m_ScpiChannel.SinusoidalInterferenceFrequency; } }
        public IInstrumentParameterWithRange<double> MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor { get { return m_ScpiChannel.MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor; } }
        /// <summary>
        /// Each read calls the generator extension method again rather than returning a stored
        /// value.
        /// </summary>
        public M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource1 { get { return this.GenerateSinusoidalInterferenceSource1(); } }
        public M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource2 { get { return this.GenerateSinusoidalInterferenceSource2(); } }
    }

    /// <summary>
    /// Same structure as M8194AModule, with the M8195A SCPI types.
    /// </summary>
    public class M8195AModule : M819xAModule, IM8000ConfigurableMemoryModule
    {
        private M8195AScpiModule m_ScpiModule;

        public override IInstrumentParameter<M8000MemoryConfigurationE> MemoryConfiguration { get { return m_ScpiModule.MemoryConfiguration; } }

        public M8195AModule(VFAgM8000 system, string identifier, IEnumerable<string> options, IEnumerable<string> channelIdentifiers)
        : base("M8195A", system, identifier, options, channelIdentifiers)
        {
            m_ScpiModule = new M8195AScpiModule(System, Identifier);
        }

        internal override IEnumerable<VFAgM8000Channel> CreateChannels()
        {
            List<VFAgM8000Channel> channels = new List<VFAgM8000Channel>();

            foreach (string channelIdentifier in ChannelIdentifiers)
            {
                string completeChannelIdentifier = Identifier + "." + channelIdentifier;

                if (channelIdentifier.StartsWith("DataOut"))
                {
                    channels.Add(new M8195AOutChannel(this, completeChannelIdentifier));
                }
                else if (channelIdentifier.StartsWith("ClkGen") ||
                         channelIdentifier.StartsWith("TrigIn") ||
                         channelIdentifier.StartsWith("EventIn") ||
                         channelIdentifier.StartsWith("EventConfig"))
                {
                    // ignored
                }
                else if (channelIdentifier.Equals("System"))
                {
                    channels.Add(new M819xASystemChannel(this, completeChannelIdentifier));
                }
                else
                {
                    throw new Exception("Unknown channel type '" + completeChannelIdentifier + "'");
                }
            }

            return channels;
        }
        /// <summary>
        /// Contains "004" among other options; only "004" and "002" are examined anywhere in this
        /// file.
        /// </summary>
        public static string OfflineOptions = "M8195A,R12,R14,004,16G,SEQ,FSW,1A7,Z54";
        public static string OfflineIdentifiers = "ModuleID.System,ModuleID.DataOut1,ModuleID.DataOut2,ModuleID.DataOut3,ModuleID.DataOut4,ModuleID.ClkGen";
    }


    /// <summary>
    /// Same forwarding layout as M8194AOutChannel, over an M8054AScpiChannel.
    /// </summary>
    public class M8054AOutChannel : VFAgM8000Channel, IM8000SignalState, IM8000AmplifierOutChannel, IM8000DataOutChannel, IM8000MultitoneSinusoidalInterferenceSource, IM8000CouplingChannel, IM8000RandomInterferenceSource
    {
        private M8054AScpiChannel m_ScpiChannel;

        public ISignalStateScpiChannel SignalStateScpiChannel { get { return m_ScpiChannel; } }
        public IAmplifierScpiChannel AmplifierChannel { get { return m_ScpiChannel; } }
        public IMultitoneSinusoidalInterferenceScpiChannel MultitoneSinusoidalInterferenceChannel { get { return m_ScpiChannel; } }

        /// <summary>
        /// Unlike the other out channels this uses as, so a module without
        /// IM8000ConfigurableMemoryModule yields null here instead of an exception, and callers get
        /// null rather than a cast failure.
        /// </summary>
        public IM8000ConfigurableMemoryModule CouplingModule { get { return Module as IM8000ConfigurableMemoryModule; } }

        public M819xAModule AwgModule { get { return (M819xAModule)Module; } }

        public M8054AOutChannel(M8000Module module, string identifier)
        :base(module, identifier)
        {
            m_ScpiChannel = new M8054AScpiChannel(System, identifier);
        }

        public IInstrumentParameter<M8000MultiChannelCouplingE> ChannelCoupling { get { return m_ScpiChannel.ChannelCoupling; } }
        public IInstrumentParameter<bool> RandomInterferenceOutputState { get { return m_ScpiChannel.RandomInterferenceOutputState; } }
        public IInstrumentParameter<InterferenceMode> RandomInterferenceMode { get { return m_ScpiChannel.RandomInterferenceMode; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceAmplitude { get { return m_ScpiChannel.RandomInterferenceAmplitude; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceHighestFrequency { get { return m_ScpiChannel.RandomInterferenceHighestFrequency; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceLowestFrequency { get { return m_ScpiChannel.RandomInterferenceLowestFrequency; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceCrestFactor { get { return m_ScpiChannel.RandomInterferenceCrestFactor; } }
        public IInstrumentParameter<M8000CrestFactorUnitE> RandomInterferenceCrestFactorUnit { get { return m_ScpiChannel.RandomInterferenceCrestFactorUnit; } }

        public IInstrumentParameter<double> SinusoidalInterferenceFrequency { get { return m_ScpiChannel.SinusoidalInterferenceFrequency; } }
        public IInstrumentParameterWithRange<double> MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor { get { return m_ScpiChannel.MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor; } }
        public M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource1 { get { return this.GenerateSinusoidalInterferenceSource1(); } }
        public M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource2 { get { return this.GenerateSinusoidalInterferenceSource2(); } }
    }

    /// <summary>
    /// Same forwarding layout as M8194AOutChannel, over an M8195AScpiChannel.
    /// </summary>
    public class M8195AOutChannel : VFAgM8000Channel, IM8000SignalState, IM8000AmplifierOutChannel, IM8000DataOutChannel, IM8000MultitoneSinusoidalInterferenceSource, IM8000CouplingChannel, IM8000RandomInterferenceSource
    {
        private M8195AScpiChannel m_ScpiChannel;

        public ISignalStateScpiChannel SignalStateScpiChannel { get { return m_ScpiChannel; } }
        public IAmplifierScpiChannel AmplifierChannel { get { return m_ScpiChannel; } }
        public IMultitoneSinusoidalInterferenceScpiChannel MultitoneSinusoidalInterferenceChannel { get { return m_ScpiChannel; } }

        public IM8000ConfigurableMemoryModule CouplingModule { get { return (IM8000ConfigurableMemoryModule)Module; } }

        public M819xAModule AwgModule { get { return (M819xAModule)Module; } }

        public M8195AOutChannel(M8000Module module, string identifier)
        : base(module, identifier)
        {
            m_ScpiChannel = new M8195AScpiChannel(System, identifier);
        }

        public IInstrumentParameter<M8000MultiChannelCouplingE> ChannelCoupling { get { return m_ScpiChannel.ChannelCoupling; } }
        public IInstrumentParameter<bool> RandomInterferenceOutputState { get { return m_ScpiChannel.RandomInterferenceOutputState; } }
        public IInstrumentParameter<InterferenceMode> RandomInterferenceMode { get { return m_ScpiChannel.RandomInterferenceMode; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceAmplitude { get { return m_ScpiChannel.RandomInterferenceAmplitude; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceHighestFrequency { get { return m_ScpiChannel.RandomInterferenceHighestFrequency; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceLowestFrequency { get { return m_ScpiChannel.RandomInterferenceLowestFrequency; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceCrestFactor { get { return m_ScpiChannel.RandomInterferenceCrestFactor; } }
        public IInstrumentParameter<M8000CrestFactorUnitE> RandomInterferenceCrestFactorUnit { get { return m_ScpiChannel.RandomInterferenceCrestFactorUnit; } }

        public IInstrumentParameter<double> SinusoidalInterferenceFrequency { get { return m_ScpiChannel.SinusoidalInterferenceFrequency; } }
        public IInstrumentParameterWithRange<double> MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor { get { return m_ScpiChannel.MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor; } }
        public M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource1 { get { return this.GenerateSinusoidalInterferenceSource1(); } }
        public M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource2 { get { return this.GenerateSinusoidalInterferenceSource2(); } }
    }

    /// <summary>
    /// Same structure as the other modules, with the M8196A SCPI types.
    /// </summary>
    public class M8196AModule : M819xAModule, IM8000ConfigurableMemoryModule
    {
        private M8196AScpiModule m_ScpiModule;

        public override IInstrumentParameter<M8000MemoryConfigurationE> MemoryConfiguration { get { return m_ScpiModule.MemoryConfiguration; } }

        public M8196AModule(VFAgM8000 system, string identifier, IEnumerable<string> options, IEnumerable<string> channelIdentifiers)
        : base("M8196A", system, identifier, options, channelIdentifiers)
        {
            m_ScpiModule = new M8196AScpiModule(System, Identifier);
        }

        internal override IEnumerable<VFAgM8000Channel> CreateChannels()
        {
            List<VFAgM8000Channel> channels = new List<VFAgM8000Channel>();

            foreach (string channelIdentifier in ChannelIdentifiers)
            {
                string completeChannelIdentifier = Identifier + "." + channelIdentifier;

                if (channelIdentifier.StartsWith("DataOut"))
                {
                    channels.Add(new M8196AOutChannel(this, completeChannelIdentifier));
                }
                else if (channelIdentifier.StartsWith("ClkGen") ||
                         channelIdentifier.StartsWith("TrigIn") ||
                         channelIdentifier.StartsWith("EventIn") ||
                         channelIdentifier.StartsWith("EventConfig"))
                {
                    // ignored
                }
                else if (channelIdentifier.Equals("System"))
                {
                    channels.Add(new M819xASystemChannel(this, completeChannelIdentifier));
                }
                else
                {
                    throw new Exception("Unknown channel type '" + completeChannelIdentifier + "'");
                }
            }

            return channels;
        }
        /// <summary>
        /// Also contains "004", so offline this module is kept as four-channel when "002" is
        /// absent.
        /// </summary>
        public static string OfflineOptions = "M8196A,004,0G6,0S1,0S2,0S3,0S4,U14";
        public static string OfflineIdentifiers = "ModuleID.System,ModuleID.DataOut1,ModuleID.DataOut2,ModuleID.DataOut3,ModuleID.DataOut4,ModuleID.ClkGen";
    }

    /// <summary>
    /// Same forwarding layout as M8194AOutChannel, over an M8196AScpiChannel.
    /// </summary>
    public class M8196AOutChannel : VFAgM8000Channel, IM8000SignalState, IM8000AmplifierOutChannel, IM8000DataOutChannel, IM8000MultitoneSinusoidalInterferenceSource, IM8000CouplingChannel, IM8000RandomInterferenceSource
    {
        private M8196AScpiChannel m_ScpiChannel;

        public ISignalStateScpiChannel SignalStateScpiChannel { get { return m_ScpiChannel; } }
        public IAmplifierScpiChannel AmplifierChannel { get { return m_ScpiChannel; } }
        public IMultitoneSinusoidalInterferenceScpiChannel MultitoneSinusoidalInterferenceChannel { get { return m_ScpiChannel; } }

        public IM8000ConfigurableMemoryModule CouplingModule { get { return (IM8000ConfigurableMemoryModule)Module; } }

        public M819xAModule AwgModule { get { return (M819xAModule)Module; } }

        public M8196AOutChannel(M8000Module module, string identifier)
        : base(module, identifier)
        {
            m_ScpiChannel = new M8196AScpiChannel(System, identifier);
        }

        public IInstrumentParameter<M8000MultiChannelCouplingE> ChannelCoupling { get { return m_ScpiChannel.ChannelCoupling; } }
        public IInstrumentParameter<bool> RandomInterferenceOutputState { get { return m_ScpiChannel.RandomInterferenceOutputState; } }
        public IInstrumentParameter<InterferenceMode> RandomInterferenceMode { get { return m_ScpiChannel.RandomInterferenceMode; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceAmplitude { get { return m_ScpiChannel.RandomInterferenceAmplitude; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceHighestFrequency { get { return m_ScpiChannel.RandomInterferenceHighestFrequency; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceLowestFrequency { get { return m_ScpiChannel.RandomInterferenceLowestFrequency; } }
        public IInstrumentParameterWithRange<double> RandomInterferenceCrestFactor { get { return m_ScpiChannel.RandomInterferenceCrestFactor; } }
        public IInstrumentParameter<M8000CrestFactorUnitE> RandomInterferenceCrestFactorUnit { get { return m_ScpiChannel.RandomInterferenceCrestFactorUnit; } }

        public IInstrumentParameter<double> SinusoidalInterferenceFrequency { get { return m_ScpiChannel.SinusoidalInterferenceFrequency; } }
        public IInstrumentParameterWithRange<double> MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor { get { return m_ScpiChannel.MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor; } }
        public M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource1 { get { return this.GenerateSinusoidalInterferenceSource1(); } }
        public M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource2 { get { return this.GenerateSinusoidalInterferenceSource2(); } }
    }


    /// <summary>
    /// Shared base of the four modules: derived classes supply MemoryConfiguration and
    /// CreateChannels, and this class decides which created channels are active and answers lookups
    /// for the system and DataOut channels.
    /// </summary>
    public abstract class M819xAModule : M8000Module
    {
        /// <summary>
        /// Set after the first dialog, so the user is asked at most once per module instance even
        /// when GetActiveChannels runs repeatedly.
        /// </summary>
        private bool m_NumberOfChannelsAlreadyQueriedFromUser;
        /// <summary>
        /// Count remembered from that dialog: 4 or 2, or 0 while unknown; later calls depend on it
        /// because their dialog result stays Cancel.
        /// </summary>
        private int m_NumberOfChannels;

        /// <summary>
        /// Implemented by each derived module from its own SCPI module; read by
        /// BoundSequenceCanBeRestarted and set to INT by the interference extension methods.
        /// </summary>
        public abstract IInstrumentParameter<M8000MemoryConfigurationE> MemoryConfiguration { get; }

        /// <summary>
        /// Single throws InvalidOperationException unless exactly one system channel's identifier
        /// starts with this module's identifier, so the module needs exactly one System entry.
        /// </summary>
        public M819xASystemChannel SystemChannel { get { return System.GetAllChannels<M819xASystemChannel>().Single(channel => channel.Identifier.StartsWith(Identifier)); } }

        /// <summary>
        /// Queries the instrument on every read; no value is cached, so it reflects changes made
        /// through MemoryConfiguration at any time.
        /// </summary>
        public override bool BoundSequenceCanBeRestarted
        {
            get
            {
                M8000MemoryConfigurationE memoryConfiguration = MemoryConfiguration.Get();

                switch (memoryConfiguration)
                {
                // SINGLE, DUAL, FOUR and IFO allow a restart.
                case M8000MemoryConfigurationE.SINGLE:
                case M8000MemoryConfigurationE.DUAL:
                case M8000MemoryConfigurationE.FOUR:
                case M8000MemoryConfigurationE.IFO:
                    return true;
                // EXT, INT and any unlisted value return false; e.g. once
                // EnableSinusoidalInterference has set INT, this property reports false.
                case M8000MemoryConfigurationE.EXT:
                case M8000MemoryConfigurationE.INT:
                default:
                    return false;
                }
            }
        }

        /// <summary>
        /// Internal constructor: each derived class passes its model name, such as "M8195A", and
        /// forwards the remaining arguments unchanged.
        /// </summary>
        internal M819xAModule(string name, VFAgM8000 system, string identifier, IEnumerable<string> options, IEnumerable<string> channelIdentifiers)
        : base(name, system, identifier, options, channelIdentifiers)
        {
        }

        /// <summary>
        /// Returns this module's channels from allChannels, reduced according to the "004" and
        /// "002" options; the caller's list is left untouched because a filtered copy is made
        /// first.
        /// </summary>
        internal override IEnumerable<VFAgM8000Channel> GetActiveChannels(List<VFAgM8000Channel> allChannels)
        {
            // ToList copies, so RemoveChannelTwoAndThree later removes from this copy only;
            // channels of other modules are dropped by the identifier prefix.
            List<VFAgM8000Channel> activeChannels = allChannels.Where(channel => channel.Identifier.StartsWith(Identifier)).ToList();

            bool isFourChannelAwg = IsFourChannelAwg();
            bool isTwoChannelAwg = IsTwoChannelAwg();
            // Both options present: the dialog text treats this as a demo license where the real
            // channel count is unknown, so the user decides.
            if (isFourChannelAwg && isTwoChannelAwg)
            {
                // Starts as Cancel so that, on calls after the first, the decision comes only from
                // m_NumberOfChannels.
                ResultE result = ResultE.Cancel;
                if (m_NumberOfChannelsAlreadyQueriedFromUser == false)
                {
                    // Yes means four channels, No two, Cancel neither; the flag is set whatever
                    // the answer.
                    result = UserInteraction.ShowMessage("M8070 Demo License Detected.\nWhen your AWG is a 4 channel model press YES.\nWhen your AWG is a 2 channel model press NO.\nElse press CANCEL.", "Is Four Channel AWG?", OptionsE.YesNoCancel, IconE.Question, DefaultOptionE.Button1);
                    m_NumberOfChannelsAlreadyQueriedFromUser = true;
                }

                // Trace: a first call answered Yes stores 4; a later call keeps result Cancel but
                // finds m_NumberOfChannels 4 and takes this branch again. If the first answer was
                // Cancel, m_NumberOfChannels stays 0 and every later call throws below without
                // asking again.
                if (result == ResultE.Yes || m_NumberOfChannels == 4)
                {
                    isFourChannelAwg = true;
                    isTwoChannelAwg = false;
                    m_NumberOfChannels = 4;
                }
                else if (result == ResultE.No || m_NumberOfChannels == 2)
                {
                    isFourChannelAwg = false;
                    isTwoChannelAwg = true;
                    m_NumberOfChannels = 2;
                }
                else
                {
                    // Reached on Cancel at the first call, or on any later call when no count was
                    // stored.
                    throw new Exception("Number of AWG channels can not be determined");
                }
            }

            // After the dialog step: only "004" keeps all channels, only "002" removes DataOut2
            // and DataOut3, and neither throws NotSupportedException.
            if (!isFourChannelAwg)
            {
                if (isTwoChannelAwg)
                {
                    // For a two-channel AWG the remaining data outputs are DataOut1 and DataOut4,
                    // plus the System channel.
                    RemoveChannelTwoAndThree(activeChannels);
                }
                else
                {
                    throw new NotSupportedException("Unknown number of AWG Channels. Currently only four and two channels are supported.");
                }
            }

            return activeChannels;
        }

        /// <summary>
        /// True when Options contains "004"; every OfflineOptions string in this file lists it.
        /// </summary>
        private bool IsFourChannelAwg()
        {
            return Options.Contains("004");
        }

        /// <summary>
        /// True when Options contains "002"; no OfflineOptions string in this file lists it.
        /// </summary>
        private bool IsTwoChannelAwg()
        {
            return Options.Contains("002");
        }

        /// <summary>
        /// Matches by identifier suffix, so a channel is kept unless its identifier ends in
        /// DataOut2 or DataOut3; the list is changed in place.
        /// </summary>
        private static void RemoveChannelTwoAndThree(List<VFAgM8000Channel> channels)
        {
            channels.RemoveAll(channel => channel.Identifier.EndsWith("DataOut2"));
            channels.RemoveAll(channel => channel.Identifier.EndsWith("DataOut3"));
        }

        /// <summary>
        /// Searches System.GetAllChannels for an identifier with this module's prefix and the
        /// suffix DataOut plus the number, e.g. 3 matches "M1.DataOut3"; First throws
        /// InvalidOperationException when nothing matches.
        /// </summary>
        public VFAgM8000Channel GetDataOutChannel(int channelNumber)
        {
            return System.GetAllChannels<VFAgM8000Channel>().Where(channel => channel.Identifier.StartsWith(Identifier)).Where(channel => channel.Identifier.EndsWith(string.Format("DataOut{0}", channelNumber))).First();
        }
    }

    /// <summary>
    /// Per-module channel exposing the SCPI system channel's auto-update switch and apply
    /// operations; CreateChannels creates it only for the exact System entry.
    /// </summary>
    public class M819xASystemChannel : VFAgM8000Channel
    {
        private M819xASystemScpiChannel m_ScpiChannel;

        public M819xASystemChannel(M819xAModule module, string identifier)
        : base(module, identifier)
        {
            // Built from module.System and the full identifier, as the out channels are.
            m_ScpiChannel = new M819xASystemScpiChannel(module.System, identifier);
        }

        /// <summary>
        /// EnableAutoUpdate and DisableAutoUpdate write true or false to the same AutoUpdate
        /// parameter.
        /// </summary>
        public void EnableAutoUpdate()
        {
            m_ScpiChannel.AutoUpdate.Set(true);
        }

        public void DisableAutoUpdate()
        {
            m_ScpiChannel.AutoUpdate.Set(false);
        }

        /// <summary>
        /// Apply and IsApplyPending forward straight to the SCPI channel and keep no local state.
        /// </summary>
        public void Apply()
        {
            m_ScpiChannel.Apply();
        }

        public bool IsApplyPending()
        {
            return m_ScpiChannel.IsApplyPending();
        }
    }
}
