/*
 * Models each channel of an M8000 module as an object that keeps its module and full identifier,
 * and reaches the VFAgM8000 system through that module. The name constants match the text after
 * the dot in the system's channel list, which VFAgM8000.LayOut groups per module. Input and clock
 * generator channels hold a SCPI channel object built from the system and the identifier, so their
 * commands are addressed to that identifier. A mux module's clock generator does not use its own
 * SCPI channel: it forwards detection to the clock generator linked from its data module.
 */
namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Channel names as the system lists them, without the module prefix.
    /// </summary>
    public static class M8000Channels
    {
        /// <summary>
        /// Each value is the text after the first dot of a channel list entry; for example,
        /// "M1.ClkGen" is listed by VFAgM8000.LayOut under module "M1" as ClkGen.
        /// </summary>
        public const string System = "System";
        public const string ClkGen = "ClkGen";
        public const string DataOut = "DataOut";
        public const string DataOut2 = "DataOut2";
        public const string DataIn = "DataIn";
        public const string DataIn2 = "DataIn2";
        public const string ClkOut = "ClkOut";
        public const string RefClkOut = "RefClkOut";
        public const string ClnClkOut = "ClnClkOut";
        public const string TrigOut = "TrigOut";
        public const string CtrlOut = "CtrlOut";
        public const string CtrlIn = "CtrlIn";
        public const string SysOut = "SysOut";
        public const string SysIn = "SysIn";
        public const string Simulation = "Simulation";
        public const string ElectIdleIn = "ElectIdleIn";
        public const string MuxMode = "MuxMode";
    }

    /// <summary>
    /// One channel of a module, identified as "&lt;module identifier&gt;.&lt;channel name&gt;".
    /// </summary>
    public abstract class VFAgM8000Channel
    {
        /// <summary>
        /// Full identifier with the module prefix, e.g. "M1.DataIn"; SCPI channel objects built
        /// from it put this text in quotes in their commands.
        /// </summary>
        public string Identifier { get; }
        public M8000Module Module { get; }
        /// <summary>
        /// Resolved through Module on every access. The base constructor stores Module before any
        /// subclass constructor body runs, so subclasses can already use System while they are
        /// being constructed.
        /// </summary>
        public VFAgM8000 System => Module.System;

        protected VFAgM8000Channel(M8000Module module, string identifier)
        {
            Module = module;
            Identifier = identifier;
        }
    }

    public class M8000SystemChannel : VFAgM8000Channel
    {
        public M8000SystemChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    public class M8000ClkOutChannel : VFAgM8000Channel
    {
        public M8000ClkOutChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    public class M8000TrigOutChannel : VFAgM8000Channel
    {
        public M8000TrigOutChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    /// <summary>
    /// Control or system output.
    /// </summary>
    public class M8041AOutChannel : VFAgM8000Channel
    {
        public M8041AOutChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    /// <summary>
    /// Control or system input.
    /// </summary>
    public class VFAgM8000InChannel : VFAgM8000Channel
    {
        public VFAgM8000InChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    public class VFAgM8000SimulationChannel : VFAgM8000Channel
    {
        public VFAgM8000SimulationChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    /// <summary>
    /// Clean clock output of a mux module.
    /// </summary>
    public class VFAgM8000ClnClkOutChannelMux : VFAgM8000Channel
    {
        public VFAgM8000ClnClkOutChannelMux(M8000Module module, string identifier) : base(module, identifier) { }
    }

    /// <summary>
    /// Implementing the marker interface lets GetAllChannels&lt;IM8000DataOutChannel&gt;() return
    /// this class together with the other data outputs, since that method filters with OfType.
    /// </summary>
    public class M8041ADataOutChannel : VFAgM8000Channel, IM8000DataOutChannel
    {
        public M8041ADataOutChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    public class M8045ADataOutChannel : VFAgM8000Channel, IM8000DataOutChannel
    {
        public M8045ADataOutChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    public class M8062ADataOutChannel : VFAgM8000Channel, IM8000DataOutChannel
    {
        public M8062ADataOutChannel(M8000Module module, string identifier) : base(module, identifier) { }
    }

    public abstract class M8000DataInChannel : VFAgM8000Channel
    {
        protected M8000DataInChannel(M8000Module module, string identifier) : base(module, identifier) { }

        /// <summary>
        /// SCPI access of this input.
        /// </summary>
        protected abstract IDataInScpiChannel ScpiChannel { get; }
    }

    public class M8041ADataInChannel : M8000DataInChannel
    {
        /// <summary>
        /// Assigned once in the constructor; being protected, only the subclasses can read it.
        /// </summary>
        protected override IDataInScpiChannel ScpiChannel { get; }

        /// <summary>
        /// Module is already set, so System resolves here. The SCPI channel receives this channel's
        /// full identifier, giving queries such as ":INP:CLOC:SOUR? 'M1.DataIn'".
        /// </summary>
        public M8041ADataInChannel(M8000Module module, string identifier) : base(module, identifier)
        {
            ScpiChannel = new M8000DataInScpiChannel(System, identifier);
        }
    }

    public class M8062ADataInChannel : M8000DataInChannel
    {
        protected override IDataInScpiChannel ScpiChannel { get; }

        public M8062ADataInChannel(M8000Module module, string identifier) : base(module, identifier)
        {
            ScpiChannel = new M8000DataInScpiChannel(System, identifier);
        }
    }

    /// <summary>
    /// Clock generator of a module; the subclass sets the SCPI channel.
    /// </summary>
    public abstract class M8000ClkGenChannel : VFAgM8000Channel, IM8000ClkGenChannel
    {
        /// <summary>
        /// A subclass must assign this before DetectClkMultFrequency is called through the base
        /// implementation.
        /// </summary>
        protected M8041AClkGenScpiChannel m_ScpiChannel;

        protected M8000ClkGenChannel(M8000Module module, string identifier) : base(module, identifier) { }

        /// <summary>
        /// Starts the detection of the clock multiplier frequency.
        /// </summary>
        public virtual void DetectClkMultFrequency()
        {
            // Runs the action built by the SCPI channel, which sends the detect command for its
            // identifier only while the system is connected and does nothing otherwise.
            m_ScpiChannel.DetectClkMultiplierFrequency.Invoke();
        }
    }

    /// <summary>
    /// Clock generator of a mux module; it acts through the clock generator of its data module.
    /// </summary>
    public class M8062AClkGenChannel : M8000ClkGenChannel
    {
        /// <summary>
        /// Linked while the mux is enabled, see M8062AModule.GetActiveChannels.
        /// </summary>
        public M8000ClkGenChannel DataModuleClkGenChannel { get; set; }

        public M8062AClkGenChannel(M8000Module module, string identifier) : base(module, identifier) { }

        public override void DetectClkMultFrequency()
        {
            // The link must be set before this is called; the command then carries the data module
            // clock generator's identifier, not this channel's.
            DataModuleClkGenChannel.DetectClkMultFrequency();
        }
    }
}
