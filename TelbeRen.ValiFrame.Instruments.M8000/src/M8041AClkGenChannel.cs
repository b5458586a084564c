/*
 * Clock generator channel of M8041A modules, bound to an M8041A-specific SCPI clock generator
 * channel.
 */
namespace TelbeRen.ValiFrame.Instruments
{
    internal class M8041AClkGenChannel : M8000ClkGenChannel
    {
        internal M8041AClkGenChannel(M8000Module module, string identifier) : base(module, identifier)
        {
            m_ScpiChannel = new M8041AClkGenScpiChannel(System, identifier);
        }
    }
}
