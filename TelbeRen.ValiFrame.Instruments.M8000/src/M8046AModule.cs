/*
 * Models the M8046A analyzer module, which creates only data input channels and decodes its own
 * options. Its IsOptionInstalled replaces the base mapping entirely without calling it. As a
 * result, generator features and any feature without a case report false unless DEM or CAL is
 * present. Its usable channels are those with its identifier prefix, independent of any mux.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    public class M8046AModule : M8000Module
    {
        public M8046AModule(VFAgM8000 system, string identifier, IEnumerable<string> options,
            IEnumerable<string> channelIdentifiers)
            : base("M8046A", system, identifier, options, channelIdentifiers)
        {
        }

        internal override IEnumerable<VFAgM8000Channel> CreateChannels()
        {
            var channels = new List<VFAgM8000Channel>();

            foreach (var channelName in ChannelIdentifiers)
            {
                var channelIdentifier = $"{Identifier}.{channelName}";

                // Every other channel name is ignored. SecondAnalyzerChannel has no case in this
                // module's IsOptionInstalled, so a name ending with the DataIn2 constant is
                // skipped unless DEM or CAL is installed.
                if (channelName.StartsWith(M8000Channels.DataIn))
                {
                    if (channelName.EndsWith(M8000Channels.DataIn2) && !IsOptionInstalled(M8000OptionE.SecondAnalyzerChannel))
                        continue;
                    
                    channels.Add(new M8046ADataInChannel(this, channelIdentifier));
                }
            }

            return channels;
        }

        public override bool IsOptionInstalled(M8000OptionE option)
        {
            if (Options.Contains("DEM") || Options.Contains("CAL")) return true; // DEM and CAL licensing applies to all options

            switch (option)
            {
                // Any one of A32, A64 or U64 unlocks all three analyzer rates; for example,
                // options {A32} report Analyzer8G as true.
                case M8000OptionE.Analyzer8G:
                case M8000OptionE.Analyzer16G:
                case M8000OptionE.Analyzer32G:
                    return Options.Contains("A32") || Options.Contains("A64") || Options.Contains("U64");

                // All PCIe link training variants rely on the S1 codes alone.
                case M8000OptionE.InteractiveLinkTrainingPCIe:
                case M8000OptionE.InteractiveLinkTrainingPCIe4:
                case M8000OptionE.InteractiveLinkTrainingPCIe5:
                    return (Options.Contains("0S1") || Options.Contains("US1"));

                case M8000OptionE.InteractiveLinkTrainingUSB:
                    return false;

                case M8000OptionE.SerFer:
                    return Options.Contains("0S2") || Options.Contains("US2");

                case M8000OptionE.AnalyzerEqualization:
                    // A32 also grants analyzer equalization, but only this case: with {A32} alone
                    // this returns true, while the 32G-to-64G case below returns false.
                    return Options.Contains("0A3") || Options.Contains("UA3") || Options.Contains("A32");
                    
                case M8000OptionE.AnalyzerEqualization32Gto64G:
                    return Options.Contains("0A3") || Options.Contains("UA3");

                default:
                    return false;
            }
        }

        internal override IEnumerable<VFAgM8000Channel> GetActiveChannels(List<VFAgM8000Channel> allChannels)
        {
            // Filters by identifier prefix only, into a new list.
            return allChannels.Where(channel => channel.Identifier.StartsWith(Identifier)).ToList();
        }

        public static string OfflineOptions =
            "M8046A,A32,A64,0A3,0A4,0P3,0P6,0A9,0S1,0S2,U64,UA3,UA4,UA5,UP3,UP6,UA9,US1,US2";

        /// <summary>
        /// The offline channel list holds a single data input name plus control I/O names;
        /// CreateChannels keeps only the data input.
        /// </summary>
        public static string OfflineIdentifiers = "ModuleID.DataIn,ModuleID.CtrlOutA,ModuleID.CtrlInA";
    }
}
