/*
 * Models the M8051A module, which reuses the M8041A data and output channel classes and builds
 * data, control and simulation channels from its channel names. System, clock, trigger, system I/O
 * and electrical idle names are rejected with an exception, and so are names the module does not
 * know. All of its channels become unusable whenever System reports a mux module as enabled,
 * because GetActiveChannels then returns an empty list.
 */
using System;
using System.Collections.Generic;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    public class M8051AModule : M8000Module
    {
        public M8051AModule(VFAgM8000 system, string identifier, IEnumerable<string> options,
            IEnumerable<string> channelIdentifiers)
            : base("M8051A", system, identifier, options, channelIdentifiers)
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
                    // The second output and input are dropped unless their option is installed
                    // through the inherited check, for example 0G2 or 0A2, both of which appear in
                    // OfflineOptions.
                    if (channelName.EndsWith(M8000Channels.DataOut2) && !IsOptionInstalled(M8000OptionE.SecondGeneratorChannel))
                        continue;
                    
                    channels.Add(new M8041ADataOutChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.DataIn))
                {
                    if (channelName.EndsWith(M8000Channels.DataIn2) && !IsOptionInstalled(M8000OptionE.SecondAnalyzerChannel))
                        continue;
                    
                    channels.Add(new M8041ADataInChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.CtrlOut))
                {
                    // Only control outputs are built here. System output names reach the rejection
                    // branch below and throw.
                    channels.Add(new M8041AOutChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.CtrlIn))
                {
                    channels.Add(new VFAgM8000InChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.Simulation))
                {
                    channels.Add(new VFAgM8000SimulationChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.System) || 
                         channelName.Equals(M8000Channels.ClkGen) ||
                         channelName.Equals(M8000Channels.RefClkOut) ||
                         channelName.Equals(M8000Channels.ClkOut) ||
                         channelName.Equals(M8000Channels.ClnClkOut) ||
                         channelName.Equals(M8000Channels.TrigOut) ||
                         channelName.StartsWith(M8000Channels.SysOut) ||
                         channelName.StartsWith(M8000Channels.SysIn) ||
                         channelName.Equals(M8000Channels.ElectIdleIn))
                {
                    // Meeting any of these names aborts channel creation, so the module cannot be
                    // built if ChannelIdentifiers contains one.
                    throw new Exception($"Channel type '{channelIdentifier}' is not supported by module type 'M8051A'");
                }
                else
                {
                    // Unknown names throw as well; no name is silently skipped except the
                    // unlicensed second data channels.
                    throw new Exception($"Unknown channel type '{channelIdentifier}'");
                }
            }

            return channels;
        }

        internal override IEnumerable<VFAgM8000Channel> GetActiveChannels(List<VFAgM8000Channel> allChannels)
        {
            var usableChannels = new List<VFAgM8000Channel>();
            // Queried once per call, with no module identifier. When it returns true, no channel
            // is kept and an empty list comes back.
            bool isMuxModulePresent = System.IsMuxModuleEnabled();
            foreach (var channel in allChannels)
            {
                // Channels of other modules are never added, whatever the mux state.
                if (channel.Identifier.StartsWith(Identifier))
                {
                    if (!isMuxModulePresent)
                    {
                        usableChannels.Add(channel);
                    }
                }
            }

            return usableChannels;
        }

        /// <summary>
        /// The offline option list is one comma-separated string: the model name followed by option
        /// codes.
        /// </summary>
        public static string OfflineOptions =
            "M8051A,G08,G16,C08,C16,0G2,0A2,0G3,0G4,0G5,0G7,0A3,U16,UED,UG2,UA2,UG3,UG4,UG5,UG7,UA3,0G6,0S1,0S2,0S3,0S4,U14";

        public static string OfflineIdentifiers =
            "ModuleID.DataIn1,ModuleID.DataOut1,ModuleID.Simulation1,ModuleID.DataIn2,ModuleID.DataOut2,ModuleID.Simulation2,ModuleID.CtrlOutA,ModuleID.CtrlInA,ModuleID.CtrlInB";
    }
}
