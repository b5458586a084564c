/*
 * Declares the value types and contracts the M8000 code shares: enums for module types, options
 * and setting values; the IInstrumentParameter get/set contract with an optional range; and
 * capability interfaces implemented by channel and SCPI channel classes. Enum members sent through
 * M8000ScpiEnumParameter go out by their declared name, so their spelling, case included, is the
 * command text. The sinusoidal interference source class and its extension methods wrap one tone
 * of a multitone SCPI channel, selected by number.
 */
using System.Collections.Generic;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// VFAgM8000.LayOut parses the type after the dash in an option entry, e.g. "M1-M8041A", with a
    /// case-sensitive Enum.Parse, so an unknown type throws ArgumentException.
    /// </summary>
    public enum M8000ModuleTypeE
    {
        M8041A,
        M8045A,
        M8046A,
        M8051A,
        M8054A,
        M8061A,
        M8062A,
        M8194A,
        M8195A,
        M8196A
    }

    public enum M8000OptionE
    {
        Generator8G,
        Generator16G,
        Generator32G,
        Analyzer8G,
        Analyzer16G,
        Analyzer32G,
        SecondGeneratorChannel,
        SecondAnalyzerChannel,
        JitterSources,
        MultiTapDeEmphasis,
        AdjustableIsi,
        ClockMultiplier,
        InterferenceSources,
        InteractiveLinkTrainingPCIe,
        InteractiveLinkTrainingPCIe4,
        InteractiveLinkTrainingPCIe5,
        InteractiveLinkTrainingUSB,
        SerFer,
        AnalyzerEqualization,
        AnalyzerEqualization32Gto64G
    }

    /// <summary>
    /// Mux mode of an M8062A: NONe for separate channels, BOTH for the muxed data and clock path.
    /// </summary>
    public enum M8000MuxModeE
    {
        /// <summary>
        /// Sent as written through the :SYST:MUX:MODE parameter, so renaming a member changes the
        /// command text.
        /// </summary>
        NONe,
        BOTH
    }

    /// <summary>
    /// Clock source of a data input: the clock input or the clock/data recovery.
    /// </summary>
    public enum M8000ClockTypeE
    {
        CLK,
        CDR
    }

    public enum M8000MemoryConfigurationE
    {
        SINGLE,
        DUAL,
        FOUR,
        IFO,
        EXT,
        INT
    }

    public enum M8000MultiChannelCouplingE
    {
        OFF,
        ON
    }

    /// <summary>
    /// Random interference in common mode (CMI) or differential mode (DMI).
    /// </summary>
    public enum InterferenceMode
    {
        CMI,
        DMI
    }

    /// <summary>
    /// Sent by name through the :SOUR:INT:RAND:CFAC:UNIT parameter; the crest factor value itself
    /// is a separate double parameter.
    /// </summary>
    public enum M8000CrestFactorUnitE
    {
        RATio,
        DB
    }

    /// <summary>
    /// Mux state of an M8062A as the instrument reports it.
    /// </summary>
    public class M8000MuxStatus
    {
        public M8000MuxModeE Mode { get; set; }

        /// <summary>
        /// Identifier of the data module, e.g. "M1".
        /// </summary>
        public string DataLocation { get; set; }

        public string VisaResource { get; set; }
    }

    public interface IInstrumentParameter<T>
    {
        /// <summary>
        /// In M8000ScpiParameter, Get queries the instrument while connected and otherwise returns
        /// the last value set while offline.
        /// </summary>
        T Get();
        void Set(T value);
    }

    public interface IInstrumentParameterWithRange<T> : IInstrumentParameter<T>
    {
        /// <summary>
        /// M8000ScpiParameter reads these using the ",MIN" and ",MAX" query suffixes.
        /// </summary>
        T GetMin();
        T GetMax();
    }

    public interface IM8000ConfigurableMemoryModule
    {
        IInstrumentParameter<M8000MemoryConfigurationE> MemoryConfiguration { get; }
    }

    public interface IM8000ClkGenChannel
    {
        void DetectClkMultFrequency();
    }

    /// <summary>
    /// Marks a data output channel.
    /// </summary>
    public interface IM8000DataOutChannel
    {
    }

    public interface IDataInScpiChannel
    {
        /// <summary>
        /// Every data input SCPI channel exposes at least this clock source, CLK or CDR.
        /// </summary>
        IInstrumentParameter<M8000ClockTypeE> ClockSource { get; }
    }

    /// <summary>
    /// An empty marker; M8046AScpiChannel implements it, so that channel can be returned as a
    /// ComparatorChannel.
    /// </summary>
    public interface IComparatorScpiChannel
    {
    }

    public interface IComparatorSensitivityScpiChannel
    {
    }

    public interface IInputEqualizationIntegerScpiChannel
    {
        IInstrumentParameterWithRange<double> InputEqualization { get; }
    }

    public interface ICdrCustomizableScpiChannel
    {
        IInstrumentParameter<bool> FollowSystemClock { get; }
        IInstrumentParameter<double> SymbolRate { get; }
    }

    public interface IM8000Comparator
    {
        IComparatorScpiChannel ComparatorChannel { get; }
    }

    public interface IM8000ComparatorSensitivity
    {
        IComparatorSensitivityScpiChannel ComparatorSensitivityChannel { get; }
    }

    public interface IM8000Cdr
    {
        void SetInputCdrState(bool enable);
        bool GetInputCdrState();
    }

    public interface IM8000CdrCustomizable
    {
        ICdrCustomizableScpiChannel CdrCustomizableScpiChannel { get; }
        bool CanSetInputCdrSecondOrderPeaking { get; }
        void SetFollowSystemClock(bool enable);
        void SetSymbolRate(double symbolRate);
        void SetInputCdrSecondOrderPeaking(double peaking);
    }

    public interface IM8000InputEqualization
    {
        void SetInputEqualization(string preset, double dataRate);
        List<string> GetAvailableInputEqualizationPresets(double dataRate);
        int GetNumberOfInputEqualizationPresets();
    }

    public interface IM8000InputEqualizationInteger
    {
        IInputEqualizationIntegerScpiChannel InputEqualizationChannel { get; }
        IInstrumentParameterWithRange<double> Equalization { get; }
        List<string> GetAvailableInputEqualizationPresets();
    }

    /// <summary>
    /// An empty marker; M819xAScpiChannel implements it together with the amplifier and multitone
    /// interference interfaces.
    /// </summary>
    public interface ISignalStateScpiChannel
    {
    }

    public interface IAmplifierScpiChannel
    {
    }

    public interface IMultitoneSinusoidalInterferenceScpiChannel
    {
        /// <summary>
        /// Frequency of sinusoidal interference tone 1 or 2.
        /// </summary>
        IInstrumentParameterWithRange<double> ToneFrequency(int tone);

        /// <summary>
        /// Amplitude of sinusoidal interference tone 1 or 2.
        /// </summary>
        IInstrumentParameterWithRange<double> ToneAmplitude(int tone);
    }

    public interface IM8000SignalState
    {
        ISignalStateScpiChannel SignalStateScpiChannel { get; }
    }

    public interface IM8000AmplifierOutChannel
    {
        IAmplifierScpiChannel AmplifierChannel { get; }
    }

    public interface IM8000CouplingChannel
    {
        IInstrumentParameter<M8000MultiChannelCouplingE> ChannelCoupling { get; }
        IM8000ConfigurableMemoryModule CouplingModule { get; }
    }

    public interface IM8000RandomInterferenceSource
    {
        IInstrumentParameter<bool> RandomInterferenceOutputState { get; }
        IInstrumentParameter<InterferenceMode> RandomInterferenceMode { get; }
        IInstrumentParameterWithRange<double> RandomInterferenceAmplitude { get; }
        IInstrumentParameterWithRange<double> RandomInterferenceHighestFrequency { get; }
        IInstrumentParameterWithRange<double> RandomInterferenceLowestFrequency { get; }
        IInstrumentParameterWithRange<double> RandomInterferenceCrestFactor { get; }
        IInstrumentParameter<M8000CrestFactorUnitE> RandomInterferenceCrestFactorUnit { get; }
    }

    public interface IM8000MultitoneSinusoidalInterferenceSource
    {
        IMultitoneSinusoidalInterferenceScpiChannel MultitoneSinusoidalInterferenceChannel { get; }
        IInstrumentParameter<double> SinusoidalInterferenceFrequency { get; }
        IInstrumentParameterWithRange<double> MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor { get; }
        /// <summary>
        /// The extension methods below can build such objects from
        /// MultitoneSinusoidalInterferenceChannel.
        /// </summary>
        M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource1 { get; }
        M8000AwgSinusoidalInterferenceSource SinusoidalInterferenceSource2 { get; }
    }

    /// <summary>
    /// One sinusoidal interference tone of an AWG data output.
    /// </summary>
    public class M8000AwgSinusoidalInterferenceSource
    {
        public IInstrumentParameterWithRange<double> Frequency { get; }
        public IInstrumentParameterWithRange<double> Amplitude { get; }

        /// <summary>
        /// Looks up the tone's two parameters once, here. For M819xAScpiChannel the number must be
        /// 1 or 2, because its tone arrays hold two entries.
        /// </summary>
        public M8000AwgSinusoidalInterferenceSource(int number, IMultitoneSinusoidalInterferenceScpiChannel channel)
        {
            Frequency = channel.ToneFrequency(number);
            Amplitude = channel.ToneAmplitude(number);
        }
    }

    public static class IM8000MultitoneSinusoidalInterferenceSourceExtensionMethods
    {
        /// <summary>
        /// Builds a new wrapper on every call. For an M819xAScpiChannel, wrappers of the same tone
        /// share the same parameter objects, so a value set offline through one is read back
        /// through another.
        /// </summary>
        public static M8000AwgSinusoidalInterferenceSource GenerateSinusoidalInterferenceSource1(this IM8000MultitoneSinusoidalInterferenceSource channel)
        {
            return new M8000AwgSinusoidalInterferenceSource(1, channel.MultitoneSinusoidalInterferenceChannel);
        }

        /// <summary>
        /// Same as GenerateSinusoidalInterferenceSource1 but for tone 2, which is index 1 in the
        /// M819xA tone arrays.
        /// </summary>
        public static M8000AwgSinusoidalInterferenceSource GenerateSinusoidalInterferenceSource2(this IM8000MultitoneSinusoidalInterferenceSource channel)
        {
            return new M8000AwgSinusoidalInterferenceSource(2, channel.MultitoneSinusoidalInterferenceChannel);
        }
    }
}
