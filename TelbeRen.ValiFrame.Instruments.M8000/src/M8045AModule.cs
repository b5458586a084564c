/*
 * Models the M8045A module, which builds data output, clock generator, trigger, control and system
 * I/O, system and clock output channels from its channel names. Unlike the M8041A and M8051A
 * modules, it never throws on a name it does not recognize; it simply leaves that name out. It has
 * no data input branch. Its usable channels are those carrying its identifier prefix, with no
 * dependence on mux state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    public class M8045AModule : M8000Module
    {
        public M8045AModule(VFAgM8000 system, string identifier, IEnumerable<string> options,
            IEnumerable<string> channelIdentifiers)
            : base("M8045A", system, identifier, options, channelIdentifiers)
        {
        }

        internal override IEnumerable<VFAgM8000Channel> CreateChannels()
        {
            var channels = new List<VFAgM8000Channel>();

            foreach (var channelName in ChannelIdentifiers)
            {
                var channelIdentifier = $"{Identifier}.{channelName}";

                if (channelName.StartsWith(M8000Channels.DataOut))
                {
                    // The second output needs SecondGeneratorChannel, which the inherited option
                    // check grants for 0G2, UG2, DEM or CAL.
                    if (channelName.EndsWith(M8000Channels.DataOut2) && !IsOptionInstalled(M8000OptionE.SecondGeneratorChannel))
                        continue;

                    channels.Add(new M8045ADataOutChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.ClkGen))
                {
                    channels.Add(new M8045AClkGenChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.TrigOut))
                {
                    channels.Add(new M8000TrigOutChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.CtrlOut) || channelName.StartsWith(M8000Channels.SysOut))
                {
                    // Reuses the M8041A output channel class for control and system outputs.
                    channels.Add(new M8041AOutChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.CtrlIn) || channelName.StartsWith(M8000Channels.SysIn))
                {
                    channels.Add(new VFAgM8000InChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.System))
                {
                    channels.Add(new M8000SystemChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.ClkOut))
                {
                    // Because this is a prefix match, numbered clock outputs are built here as
                    // well as the plain name.
                    channels.Add(new M8000ClkOutChannel(this, channelIdentifier));
                }
            }

            return channels;
        }

        internal override IEnumerable<VFAgM8000Channel> GetActiveChannels(List<VFAgM8000Channel> allChannels)
        {
            // Filters by identifier prefix only. ToList returns a new list, so later changes to
            // allChannels do not affect the result.
            return allChannels.Where(channel => channel.Identifier.StartsWith(Identifier)).ToList();
        }

        public static string OfflineOptions = "M8045A,G32,G64,0G2,0G3,0G4,0P3,0P6,U64,UG2,UG3,UG4,UP3,UP6";

        public static string OfflineIdentifiers =
            "ModuleID.DataOut2,ModuleID.DataOut1,ModuleID.ClkOut1,ModuleID.TrigOut,ModuleID.CtrlOutA,ModuleID.ClkOut2,ModuleID.System,ModuleID.ClkOut,ModuleID.CtrlOutB,ModuleID.CtrlInA,ModuleID.CtrlInB,ModuleID.SysOutA,ModuleID.ClkGen,ModuleID.SysOutB,ModuleID.SysInA,ModuleID.SysInB,ModuleID.RefClkOut";
    }
}
