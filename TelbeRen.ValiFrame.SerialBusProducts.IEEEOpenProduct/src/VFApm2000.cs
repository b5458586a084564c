using System;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// An arbitrary waveform generator used as noise generator.
    /// </summary>
    public interface IVFArb
    {
        string Address { get; }
        bool Connected { get; }
        void Disconnect();
        IVFArbChannel GetChannel(int channel);
        ArbParameter GetAwgParameter();
    }

    /// <summary>
    /// One output channel of an arbitrary waveform generator.
    /// </summary>
    public interface IVFArbChannel
    {
        void SetDelay(double delay);
        void SetFunction(SignalFunctionE function);
        void SetAmplitude(double amplitude);
        void SetOutput(bool on);
    }

    /// <summary>
    /// What the waveform generator needs to know of the AWG.
    /// </summary>
    public class ArbParameter
    {
        public string Model { get; set; }
        public double SampleRate { get; set; }
    }

    /// <summary>
    /// The APM2000 AWG on Ethernet; Address is the one it was created for.
    /// </summary>
    public class VFApm2000 : VFVisaInstrument, IVFArb
    {
        private readonly string m_Address;

        public VFApm2000(string address) : base("APM2000")
        {
            m_Address = address;
        }

        string IVFArb.Address => m_Address;

        public IVFArbChannel GetChannel(int channel)
        {
            return new VFApm2000Channel(this, channel);
        }

        public ArbParameter GetAwgParameter()
        {
            return new ArbParameter { Model = Model, SampleRate = QueryDouble("Sample rate", ":FREQ:RAST?") };
        }
    }

    /// <summary>
    /// One output channel of the APM2000; a function is sent by its name.
    /// </summary>
    public class VFApm2000Channel : VFVisaInstrumentChannel, IVFArbChannel
    {
        public VFApm2000Channel(VFApm2000 parent, int channel) : base(parent, channel)
        {
        }

        public void SetDelay(double delay) => SendCommand(FormattableString.Invariant($":DEL{m_Channel} {delay}"));
        public void SetFunction(SignalFunctionE function) => SendCommand($":FUNC{m_Channel} {function}");
        public void SetAmplitude(double amplitude) => SendCommand(FormattableString.Invariant($":VOLT{m_Channel} {amplitude}"));
        public void SetOutput(bool on) => SendCommand($":OUTP{m_Channel} {(on ? "ON" : "OFF")}");
    }
}
