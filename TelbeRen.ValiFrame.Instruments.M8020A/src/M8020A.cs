using System;
using System.Collections.Generic;

using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Driver for <see cref="M8020A">M8020A J-BERT system</see>
    /// - supports <see cref="M8041AModule">M8041A Error Detector</see> modules
    /// - supports <see cref="M8051AModule">M8051A Pulse Pattern Generator (PPG)</see> modules
    /// - supports <see cref="M8062AModule">M8062A Clock Generator</see> modules
    /// - supports <see cref="M8054AModule">M8054A Jitter Stress Generator</see> modules
    /// - supports <see cref="M8195AModule">M8195A Arbitrary Waveform Generator</see> modules
    /// - supports <see cref="M8196AModule">M8196A Arbitrary Waveform Generator</see> modules
    /// </summary>
    public class M8020A : VFAgM8000
    {
        /// <summary>
        /// Order matters only as a list of types; M8054AModule is supported here but has no slot in
        /// the offline options or identifiers below, so it is never simulated.
        /// </summary>
        protected override IEnumerable<Type> SupportedModuleTypes { get; } = new List<Type> { typeof(M8041AModule), typeof(M8051AModule), typeof(M8062AModule), typeof(M8195AModule), typeof(M8196AModule), typeof(M8054AModule) };

        /// <inheritdoc />
        protected override string OfflineOptions { get; } =
            $"(M1-{M8041AModule.OfflineOptions})" +
            $"(M2-{M8051AModule.OfflineOptions})" +
            $"(M3-{M8062AModule.OfflineOptions})" +
            $"(M4-{M8195AModule.OfflineOptions})";

        /// <inheritdoc />
        protected override string OfflineIdentifiers { get; } =
            $"({M8041AModule.OfflineIdentifiers.Replace("ModuleID.", "M1.")}," +
            $"{M8051AModule.OfflineIdentifiers.Replace("ModuleID.", "M2.")}," +
            $"{M8062AModule.OfflineIdentifiers.Replace("ModuleID.", "M3.")}," +
            $"{M8195AModule.OfflineIdentifiers.Replace("ModuleID.", "M4.")}," +
            $")";


        #region constructors

        /// <summary>
        /// Constructor for TelbeRen.ValiFrame.Instruments.M8020A
        /// </summary>
        public M8020A() : base("Keysight M8020A J-BERT")
        {

        }

        #endregion

        /// <inheritdoc />
        public override string GetTriggerInputSequenceChannelName(string channelIdentifier, string triggerHardwareIdentifier)
        {
            // Adds no behaviour; kept as an override point so this chassis can change trigger
            // channel naming without touching the base class.
            return base.GetTriggerInputSequenceChannelName(channelIdentifier, triggerHardwareIdentifier);
        }
    }


    /// <inheritdoc />
    public class VFInstanceCreator : VFComponent
    {
        /// <inheritdoc />
        public override IVFComponentClass CreateInstance()
        {
            // Must be created through this factory so OnCreate runs before the driver is handed
            // out; calling new M8020A() directly skips that initialisation.
            var i = new M8020A();
            ((IVFComponentClass)i).OnCreate();
            // Returned after OnCreate; if OnCreate throws, no instance is returned.
            return i;
        }
    }

}
