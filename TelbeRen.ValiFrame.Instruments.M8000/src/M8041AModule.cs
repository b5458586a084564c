/*
 * Models the M8041A module. It turns its channel names into data, clock, trigger, control, system
 * and simulation channel objects, and it decides which of them stay usable when a mux is attached.
 * CreateChannels drops the second data output and the second data input unless the matching option
 * is installed. It throws for names the module does not support or does not know.
 * GetActiveChannels hides the clock generator, data and clock output channels while System reports
 * this module as the data module of an enabled mux.
 */
using System;
using System.Collections.Generic;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    public class M8041AModule : M8000Module
    {
        public M8041AModule(VFAgM8000 system, string identifier, IEnumerable<string> options,
            IEnumerable<string> channelIdentifiers)
            : base("M8041A", system, identifier, options, channelIdentifiers)
        {
        }

        internal override IEnumerable<VFAgM8000Channel> CreateChannels()
        {
            var channels = new List<VFAgM8000Channel>();

            foreach (var channelName in ChannelIdentifiers)
            {
                // The full identifier is the module identifier, a dot and the channel name;
                // GetActiveChannels later matches channels by this module prefix.
                var channelIdentifier = $"{Identifier}.{channelName}";

                // This is a prefix match, so numbered output names land here. A name ending with
                // the DataOut2 constant is skipped without error unless SecondGeneratorChannel is
                // installed, for example through 0G2, UG2, DEM or CAL.
                if (channelName.StartsWith(M8000Channels.DataOut))
                {
                    if (channelName.EndsWith(M8000Channels.DataOut2) && !IsOptionInstalled(M8000OptionE.SecondGeneratorChannel))
                        continue;
                    
                    channels.Add(new M8041ADataOutChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.DataIn))
                {
                    // The same rule applies to the second input, which needs SecondAnalyzerChannel
                    // (0A2, UA2, DEM or CAL).
                    if (channelName.EndsWith(M8000Channels.DataIn2) && !IsOptionInstalled(M8000OptionE.SecondAnalyzerChannel))
                        continue;
                    
                    channels.Add(new M8041ADataInChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.System))
                {
                    channels.Add(new M8000SystemChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.ClkGen))
                {
                    channels.Add(new M8041AClkGenChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.RefClkOut))
                {
                }
                else if (channelName.Equals(M8000Channels.ClkOut))
                {
                    channels.Add(new M8000ClkOutChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.TrigOut))
                {
                    channels.Add(new M8000TrigOutChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.CtrlOut) || channelName.StartsWith(M8000Channels.SysOut))
                {
                    // Control outputs and system outputs share the M8041A output channel class;
                    // the inputs below likewise share one input class.
                    channels.Add(new M8041AOutChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.CtrlIn) || channelName.StartsWith(M8000Channels.SysIn))
                {
                    channels.Add(new VFAgM8000InChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.Simulation))
                {
                    channels.Add(new VFAgM8000SimulationChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.ClnClkOut) || channelName.Equals(M8000Channels.ElectIdleIn))
                {
                    // RefClkOut is accepted earlier without creating a channel. ClnClkOut and
                    // ElectIdleIn instead abort the whole build with an exception, so no channel
                    // list is returned.
                    throw new Exception($"Channel type '{channelIdentifier}' is not supported by module type 'M8041A'");
                }
                else
                {
                    // Any unrecognized name throws, so one bad entry in ChannelIdentifiers makes
                    // the whole module fail.
                    throw new Exception($"Unknown channel type '{channelIdentifier}'");
                }
            }

            return channels;
        }

        internal override IEnumerable<VFAgM8000Channel> GetActiveChannels(List<VFAgM8000Channel> allChannels)
        {
            var usableChannels = new List<VFAgM8000Channel>();

            // System is queried once per call, before the loop, so every channel is judged against
            // the same mux state.
            bool isDataModuleConnectedToMux = System.IsDataModuleForEnabledMux(Identifier);
            foreach (var channel in allChannels)
            {
                // Keeps only channels whose identifier starts with this module's identifier.
                if (channel.Identifier.StartsWith(Identifier))
                {
                    // While this module feeds an enabled mux, its clock generator, data out, data
                    // in and clock out channels are dropped and channels of other kinds stay
                    // usable. The dropped clock generator is still found in allChannels by the mux
                    // module.
                    if (isDataModuleConnectedToMux && (channel is IM8000ClkGenChannel ||
                                                       channel is IM8000DataOutChannel ||
                                                       channel is M8000DataInChannel ||
                                                       channel is M8000ClkOutChannel))
                        continue;

                    usableChannels.Add(channel);
                }
            }

            return usableChannels;
        }

        /// <summary>
        /// The offline option list is one comma-separated string: the model name followed by option
        /// codes.
        /// </summary>
        public static string OfflineOptions =
            "M8041A,G08,G16,C08,C16,0G2,0A2,0G3,0G4,0G5,0G6,0G7,0S1,0S2,0S3,0S4,0A3,U16,UED,UG2,UA2,UG3,UG4,UG5,UG6,UG7,US1,US2,US3,US4,UA3,U14";

        public static string OfflineIdentifiers =
            "ModuleID.System,ModuleID.ClkGen,ModuleID.DataIn1,ModuleID.DataOut1,ModuleID.Simulation1,ModuleID.DataIn2,ModuleID.DataOut2,ModuleID.Simulation2,ModuleID.ClkOut,ModuleID.TrigOut,ModuleID.SysOutA,ModuleID.SysOutB,ModuleID.CtrlOutA,ModuleID.SysInA,ModuleID.SysInB,ModuleID.CtrlInA,ModuleID.CtrlInB,ModuleID.RefClkOut";
    }
}
