/*
 * Provides the common base for M8000 instrument modules and a factory that builds the matching
 * module subclass from a module type. Each module keeps its name, owning system, identifier,
 * installed option codes and channel names, all fixed at construction. Subclasses turn the channel
 * names into channel objects in CreateChannels. They later pick the usable ones from the full list
 * of every module's channels in GetActiveChannels. IsOptionInstalled maps a feature to the option
 * codes that unlock it, and subclasses consult it to drop second data channels that are not
 * licensed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelbeRen.ValiFrame.Base;
using TelbeRen.ValiFrame.Logging;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Base for one M8000 module. All properties are get-only and set once in the constructor, so
    /// different options or channel names need a new module object.
    /// </summary>
    public abstract class M8000Module
    {
        public string Name { get; }
        public VFAgM8000 System { get; }
        public string Identifier { get; }
        /// <summary>
        /// Option codes of the module. IsOptionInstalled matches them with Enumerable.Contains, so
        /// a code must match exactly and case-sensitively, and the codes are scanned again on every
        /// check.
        /// </summary>
        public IEnumerable<string> Options { get; }
        /// <summary>
        /// Bare channel names without the module identifier. CreateChannels compares them with the
        /// M8000Channels constants and then prefixes each with Identifier and a dot.
        /// </summary>
        public IEnumerable<string> ChannelIdentifiers { get; }

        /// <summary>
        /// The base answer is true; a subclass overrides this to report that its bound sequence
        /// cannot be restarted.
        /// </summary>
        public virtual bool BoundSequenceCanBeRestarted => true;

        public M8000Module(string name, VFAgM8000 system, string identifier, IEnumerable<string> options,
            IEnumerable<string> channelIdentifiers)
        {
            Name = name;
            System = system;
            Identifier = identifier;
            Options = options;
            ChannelIdentifiers = channelIdentifiers;
        }

        /// <summary>
        /// Decodes the installed options of this module and returns whether the given option is available.
        /// </summary>
        public virtual bool IsOptionInstalled(M8000OptionE option)
        {
            // This check runs before the switch, so with DEM or CAL present even features that
            // reach the default branch report true.
            if (Options.Contains("DEM") || Options.Contains("CAL")) return true; // DEM and CAL licensing applies to all options

            switch (option)
            {
                // A code can unlock several features. For example, options {C16} alone report
                // Generator8G, Generator16G, Analyzer8G and Analyzer16G all as true.
                case M8000OptionE.Generator8G:
                    return (Options.Contains("G08") || Options.Contains("C08") || Options.Contains("G16") || Options.Contains("C16"));

                case M8000OptionE.Generator16G:
                    return (Options.Contains("G16") || Options.Contains("U16") || Options.Contains("C16")); //C16 also enables G16 functionality, if not installed.

                case M8000OptionE.Generator32G:
                    return Options.Contains("G32");

                // UED alone unlocks only the 8G analyzer; for 16G it also needs G16 or U16.
                // Example: {UED, G08} gives Analyzer8G true and Analyzer16G false.
                case M8000OptionE.Analyzer8G:
                    return (Options.Contains("C08") || Options.Contains("C16") || Options.Contains("UED"));
                case M8000OptionE.Analyzer16G:
                    return (Options.Contains("C16") || (Options.Contains("UED") && (Options.Contains("G16") || Options.Contains("U16")))); // C16 also enable A16 functionality

                case M8000OptionE.Analyzer32G:
                    return (Options.Contains("A32"));

                // Each feature from here on is unlocked by its 0-prefixed code or the matching
                // U-prefixed code, for example 0G2 or UG2.
                case M8000OptionE.SecondGeneratorChannel:
                    return Options.Contains("0G2") || Options.Contains("UG2");

                case M8000OptionE.SecondAnalyzerChannel:
                    return Options.Contains("0A2") || Options.Contains("UA2");

                case M8000OptionE.JitterSources:
                    return Options.Contains("0G3") || Options.Contains("UG3");

                case M8000OptionE.MultiTapDeEmphasis:
                    return Options.Contains("0G4") || Options.Contains("UG4");

                case M8000OptionE.AdjustableIsi:
                    return Options.Contains("0G5") || Options.Contains("UG5");

                case M8000OptionE.ClockMultiplier:
                    return Options.Contains("0G6") || Options.Contains("UG6");

                case M8000OptionE.InterferenceSources:
                    return Options.Contains("0G7") || Options.Contains("UG7");

                case M8000OptionE.InteractiveLinkTrainingPCIe: // PCI-Express network stimulus and system validation software (LTforPC).
                    return (Options.Contains("0S1") || Options.Contains("US1") || Options.Contains("0S4") || Options.Contains("US4")); // S4 also enable S1 functionality

                case M8000OptionE.SerFer:
                    return Options.Contains("0S2") || Options.Contains("US2");

                case M8000OptionE.AnalyzerEqualization:
                    return Options.Contains("0A3") || Options.Contains("UA3");

                case M8000OptionE.InteractiveLinkTrainingUSB:
                    return Options.Contains("0S3") || Options.Contains("US3"); 
                case M8000OptionE.InteractiveLinkTrainingPCIe4:
                    // Unlike the PCIe case above, the S1 codes do not count here, but U14 does;
                    // the S4 codes count for both cases.
                    return (Options.Contains("0S4") || Options.Contains("US4") || Options.Contains("U14")); // PCI-Express network stimulus and system validation software (LTforPC). Gen 1-4.



                // Any feature without a case, such as InteractiveLinkTrainingPCIe5 or
                // AnalyzerEqualization32Gto64G, reports false unless DEM or CAL is present.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Receives the channels of all modules and returns those that belong to this module and
        /// may be used now; subclasses can make the choice depend on mux state queried from System.
        /// </summary>
        internal abstract IEnumerable<VFAgM8000Channel> GetActiveChannels(List<VFAgM8000Channel> allChannels);

        /// <summary>
        /// Builds channel objects from ChannelIdentifiers. Depending on the module type, a subclass
        /// skips, ignores or rejects a name it cannot handle.
        /// </summary>
        internal abstract IEnumerable<VFAgM8000Channel> CreateChannels();

        /// <summary>
        /// Writes two internal log lines: one with the module name and one with the comma-joined
        /// option codes.
        /// </summary>
        internal void LogModuleIdentityAndOptions()
        {
            VFLogger.Instance.Internal($"M8000 module {Identifier} is {Name}.");
            VFLogger.Instance.Internal($"Installed options for {Identifier}: {GetOptionsAsString()}");
        }

        /// <summary>
        /// An empty option list yields an empty string.
        /// </summary>
        private string GetOptionsAsString()
        {
            return string.Join(",", Options);
        }
    }

    /// <summary>
    /// Maps a module type to its module subclass; each subclass passes its own model name to the
    /// base constructor.
    /// </summary>
    internal static class M8000ModuleFactory
    {
        public static M8000Module CreateModule(M8000ModuleTypeE type, VFAgM8000 system, string identifier,
            IEnumerable<string> options, IEnumerable<string> channelIdentifiers)
        {
            switch (type)
            {
                case M8000ModuleTypeE.M8041A: return new M8041AModule(system, identifier, options, channelIdentifiers);
                case M8000ModuleTypeE.M8051A: return new M8051AModule(system, identifier, options, channelIdentifiers);
                case M8000ModuleTypeE.M8045A: return new M8045AModule(system, identifier, options, channelIdentifiers);
                case M8000ModuleTypeE.M8046A: return new M8046AModule(system, identifier, options, channelIdentifiers);
                case M8000ModuleTypeE.M8062A: return new M8062AModule(system, identifier, options, channelIdentifiers);
                case M8000ModuleTypeE.M8194A: return new M8194AModule(system, identifier, options, channelIdentifiers);
                case M8000ModuleTypeE.M8195A: return new M8195AModule(system, identifier, options, channelIdentifiers);
                case M8000ModuleTypeE.M8196A: return new M8196AModule(system, identifier, options, channelIdentifiers);
                // M8061A produces no module: the factory returns null for this type, so callers
                // must handle a null result.
                case M8000ModuleTypeE.M8061A: return null;
                case M8000ModuleTypeE.M8054A: return new M8054AModule(system, identifier, options, channelIdentifiers);
                // Any other type value throws NotImplementedException naming the type.
                default:
                    throw new NotImplementedException(
                        $"Not implemented module '{type}' in M8000ModuleFactory.");
            }
        }
    }
}
