using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    internal class M8045AClkGenChannel : M8000ClkGenChannel
    {
        public M8045AClkGenChannel(M8000Module module, string identifier) : base(module, identifier)
        {
            // Uses the M8045A-specific SCPI channel for clock generator commands.
            m_ScpiChannel = new M8045AClkGenScpiChannel(System, identifier);
        }

        public override void DetectClkMultFrequency()
        {
            // Sent twice on purpose; one trigger is not enough for the simulator to detect the
            // frequency.
            m_ScpiChannel.DetectClkMultiplierFrequency.Invoke();
            m_ScpiChannel.DetectClkMultiplierFrequency
                .Invoke(); // triggered twice because of M8046A Simulator bug which needs two triggers
        }
    }
}
