/*
 * Runs the M8020A plug-in's M8000 system in three ways. Create gives the offline layout built from
 * the plug-in's own option and channel texts. Start connects to a ScpiInstrumentServer that
 * replays presets/M8020A.txt, then the given *OPT? and channel-catalog replies, then any extra
 * presets. TestSystem injects option and channel texts and module types directly, without a
 * server. The tests check option decoding, channel refusal, mux visibility and AWG outputs,
 * comparing commands through Sent, which drops every line containing "?". Dispose serves both as
 * teardown and as the first step of Start, so a test may connect more than once.
 */
extern alias M8020A;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ScpiInstrument;
using TelbeRen.ValiFrame.Base.Services;
using TelbeRen.ValiFrame.Base.UserInteraction;
using TelbeRen.ValiFrame.Instruments;
using Xunit;
using M8020ACreator = M8020A::TelbeRen.ValiFrame.Instruments.VFInstanceCreator;

/// <summary>
/// The M8020A plug-in, created through its VFInstanceCreator, against the SCPI instrument stand-in, then the
/// M8000 rules (options, the two texts, mux visibility, AWG outputs).
/// </summary>
[Collection("UserInteraction")]
public class M8000Tests : IDisposable
{
    /// <summary>
    /// One group per module: "(Mn-type,option,...)". M5 and M6 never appear in the laid-out
    /// modules, and only M3 gets a "module ... is" trace line.
    /// </summary>
    private const string Options = "(M1-M8041A,G16,0G2)(M2-M8051A,G16)(M3-M8062A,G32)(M4-M8195A,004)(M5-M8061A)(M6-M8046A,A32)";
    /// <summary>
    /// The catalog ends in a trailing comma, and it lists M5 and M6 channels that are not laid out.
    /// </summary>
    private const string Channels = "(M1.System,M1.ClkGen,M1.DataIn1,M1.DataOut1,M1.DataOut2,M1.ClkOut,M1.CtrlInA,M2.DataOut1,M2.DataOut2," +
        "M3.ClkGen,M3.DataIn,M3.DataOut,M3.MuxMode,M4.System,M4.DataOut1,M4.DataOut2,M4.DataOut3,M4.DataOut4,M4.ClkGen,M5.DataOut,M6.DataIn,)";
    private const string AwgChannels = "(M1.System,M1.DataOut1,M1.DataOut2,M1.DataOut3,M1.DataOut4,M1.ClkGen)";
    private ScpiInstrumentServer m_Server;
    private VFAgM8000 m_System;

    private class TestSystem : VFAgM8000
    {
        /// <summary>
        /// The three overrides are assigned before OnCreate, so the layout it builds uses the
        /// injected texts; tests read Modules right after construction.
        /// </summary>
        public TestSystem(string options, string channels, params Type[] modules) : base("M8000 test system")
        {
            OfflineOptions = options;
            OfflineIdentifiers = channels;
            SupportedModuleTypes = modules;
            OnCreate();
        }

        protected override IEnumerable<Type> SupportedModuleTypes { get; }
        protected override string OfflineOptions { get; }
        protected override string OfflineIdentifiers { get; }
    }

    private class LogListener : TraceListener
    {
        public readonly List<string> Lines = new List<string>();
        /// <summary>
        /// Writes are locked, since trace output may arrive from more than one thread.
        /// </summary>
        public override void Write(string message) { lock (Lines) Lines.Add(message); }
        public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
    }

    private static VFAgM8000 Create() => (VFAgM8000)new M8020ACreator().CreateInstance();

    /// <summary>
    /// Connects to the README's M8020A stand-in with the given layout and presets.
    /// </summary>
    private VFAgM8000 Start(VFAgM8000 system, string options, string channels, params string[] presets)
    {
        // Tears down any earlier server and system first, which lets tests call Start twice.
        Dispose();
        // The file is read from the test output directory; a missing file fails every Start.
        m_Server = new ScpiInstrumentServer(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "presets", "M8020A.txt"))
            .Concat(new[] { "*OPT?=" + options, ":SYST:CHAN:CAT?=" + channels }).Concat(presets), 0);
        m_System = system;
        system.Connect(m_Server.Address, TimeSpan.FromSeconds(5), true, false);
        return system;
    }

    /// <summary>
    /// Commands received (queries left out), once all sent lines have arrived.
    /// </summary>
    private List<string> Sent()
    {
        m_System.QueryString("*OPC?");
        // Dropping every line with "?" also removes the *OPC? and all getter queries.
        return m_Server.Received.Where(line => !line.Contains("?")).ToList();
    }

    private static string[] Ids(VFAgM8000 system) => system.GetAllChannels<VFAgM8000Channel>().Select(c => c.Identifier).ToArray();

    /// <summary>
    /// Assumes the last module is an M819xA; with Options, that module is M4 (M8195A).
    /// </summary>
    private static M819xAModule Awg(VFAgM8000 system) => (M819xAModule)system.Modules.Last();

    public void Dispose()
    {
        m_System?.Disconnect();
        m_Server?.Dispose();
        UserInteraction.Answer = null;
    }

    [Fact]
    public void StartLaysOutTheOfflineModulesAndTheirUsableChannels()
    {
        VFAgM8000 system = Create();
        Assert.Equal(new[] { "M1 M8041A", "M2 M8051A", "M3 M8062A", "M4 M8195A" }, system.Modules.Select(m => m.Identifier + " " + m.Name));
        string[] ids = Ids(system);
        // 31 channels in three groups: 17 for M1, 9 for M2 and 5 for M4. M3, the mux, shows
        // nothing while the mux is off.
        Assert.Equal(17 + 9 + 5, ids.Length);
        Assert.Contains("M1.DataOut2", ids);
        Assert.Contains("M2.Simulation2", ids);
        Assert.DoesNotContain("M1.RefClkOut", ids);
        Assert.DoesNotContain(ids, id => id.StartsWith("M3"));
        Assert.Equal(new[] { "M4.DataOut1", "M4.DataOut2", "M4.DataOut3", "M4.DataOut4" },
            system.GetAllChannels<IM8000RandomInterferenceSource>().Cast<VFAgM8000Channel>().Select(c => c.Identifier));
    }

    [Fact]
    public void ConnectLaysOutWhatTheInstrumentReportsAndDisconnectGoesBackOffline()
    {
        VFAgM8000 system = Create();
        var log = new LogListener();
        // The listener is removed in finally, so a failing Start does not leave it attached to the
        // global trace.
        Trace.Listeners.Add(log);
        try
        {
            Start(system, Options, Channels);
        }
        finally
        {
            Trace.Listeners.Remove(log);
        }

        Assert.Equal("M8020A", m_System.Model);
        Assert.Equal(new[] { "M1", "M2", "M3", "M4" }, m_System.Modules.Select(m => m.Identifier));
        // Only the reported catalog entries that survive are kept: none for M3, M5 or M6, only
        // DataOut1 for M2, and no ClkGen for M4.
        Assert.Equal(new[] { "M1.System", "M1.ClkGen", "M1.DataIn1", "M1.DataOut1", "M1.DataOut2", "M1.ClkOut", "M1.CtrlInA", "M2.DataOut1",
            "M4.System", "M4.DataOut1", "M4.DataOut2", "M4.DataOut3", "M4.DataOut4" }, Ids(m_System));
        Assert.Contains("Internal: M8000 module M3 is M8062A.", log.Lines);
        Assert.Equal("Internal: Installed options for M1: G16,0G2", log.Lines.Single(line => line.Contains("options for M1")));
        Assert.DoesNotContain(log.Lines, line => line.Contains("module M5") || line.Contains("module M6"));
        m_System.Disconnect();
        // Disconnecting restores the offline layout of 31 channels.
        Assert.Equal(31, Ids(m_System).Length);
    }

    [Fact]
    public void LicencesDecideWhichChannelsAModuleKeepsAndForeignNamesAreRefused()
    {
        VFAgM8000 system = Create();
        // The offline M1 has the second generator channel. After connecting with "G16,UA2" it does
        // not, and M1.DataOut2 drops out while both data inputs stay.
        Assert.True(system.Modules.First().IsOptionInstalled(M8000OptionE.SecondGeneratorChannel));
        Start(system, "(M1-M8041A,G16,UA2)(M2-M8051A,0G2)", "(M1.DataOut1,M1.DataOut2,M1.DataIn1,M1.DataIn2,M2.DataOut2,M2.DataIn2)");
        Assert.False(system.Modules.First().IsOptionInstalled(M8000OptionE.SecondGeneratorChannel));
        Assert.Equal(new[] { "M1.DataOut1", "M1.DataIn1", "M1.DataIn2", "M2.DataOut2" }, Ids(system));
        // The second Start disposes the first. The refusal is a plain Exception naming the channel
        // and the module type.
        Exception e = Assert.Throws<Exception>(() => Start(system, "(M2-M8051A)", "(M2.ClkGen)"));
        Assert.Equal("Channel type 'M2.ClkGen' is not supported by module type 'M8051A'", e.Message);
    }

    [Theory]
    [InlineData("M8041A,C16", M8000OptionE.Generator8G, true)]
    [InlineData("M8041A,UED,U16", M8000OptionE.Analyzer16G, true)]
    [InlineData("M8041A,UED", M8000OptionE.Analyzer16G, false)]
    [InlineData("M8041A,US4", M8000OptionE.InteractiveLinkTrainingPCIe, true)]
    [InlineData("M8041A,0S1", M8000OptionE.InteractiveLinkTrainingPCIe5, false)]
    [InlineData("M8041A,DEM", M8000OptionE.InteractiveLinkTrainingPCIe5, true)]
    [InlineData("M8046A,U64", M8000OptionE.Analyzer8G, true)]
    [InlineData("M8046A,A32", M8000OptionE.AnalyzerEqualization, true)]
    [InlineData("M8046A,A32", M8000OptionE.AnalyzerEqualization32Gto64G, false)]
    [InlineData("M8046A,0S1", M8000OptionE.InteractiveLinkTrainingPCIe5, true)]
    [InlineData("M8046A,CAL", M8000OptionE.InteractiveLinkTrainingUSB, true)]
    public void OptionsAreDecodedByModuleType(string options, M8000OptionE option, bool installed)
    {
        // "()" supplies no channels, so only option decoding is checked on the single module.
        var system = new TestSystem($"(M1-{options})", "()", typeof(M8041AModule), typeof(M8046AModule));
        Assert.Equal(installed, system.Modules.Single().IsOptionInstalled(option));
    }

    [Theory]
    [InlineData("M8041A", "ClnClkOut", "Channel type 'M1.ClnClkOut' is not supported by module type 'M8041A'")]
    [InlineData("M8041A", "Foo", "Unknown channel type 'M1.Foo'")]
    [InlineData("M8062A", "System", "Channel type 'M1.System' is not supported by module type 'M8062A'")]
    [InlineData("M8195A", "TrigOut", "Unknown channel type 'M1.TrigOut'")]
    public void ModulesRefuseChannelNamesOfOtherTypes(string type, string channel, string message)
    {
        // The refusal happens during construction. It comes in two messages: "not supported by
        // module type", or "Unknown channel type".
        Exception e = Assert.Throws<Exception>(() => new TestSystem($"(M1-{type},004)", $"(M1.{channel})",
            typeof(M8041AModule), typeof(M8062AModule), typeof(M8195AModule)));
        Assert.Equal(message, e.Message);
    }

    /// <summary>
    /// The second case adds surrounding quotes, padded names and an empty entry. M2 is dropped
    /// because M8061A is not a supported type here, taking M2.DataOut1 with it. M1 keeps DataOut2
    /// only in the first case, whose options add 0G2.
    /// </summary>
    [Theory]
    [InlineData("(M1-M8041A,G16,0G2)", "(M1.DataOut1,M1.DataOut2,)", "G16,0G2", "M1.DataOut1 M1.DataOut2")]
    [InlineData("\"(M2-M8061A,G16)(M1-M8041A, G16 )\"", "\"( M1.DataOut1 ,,M1.DataOut2,M2.DataOut1)\"", "G16", "M1.DataOut1")]
    public void OptionAndChannelTextsAreSplitPerModule(string options, string channels, string moduleOptions, string ids)
    {
        var system = new TestSystem(options, channels, typeof(M8041AModule));
        Assert.Equal(moduleOptions, string.Join(",", system.Modules.Single().Options));
        Assert.Equal(ids, string.Join(" ", Ids(system)));
    }

    [Fact]
    public void OfflineMuxShowsTheMuxChannelsAndHidesItsDataModules()
    {
        VFAgM8000 system = Create();
        M8062AModule mux = system.Modules.OfType<M8062AModule>().Single();
        Assert.False(system.IsMuxModuleEnabled());
        // Enabling the mux on M3 makes M1 its data module, while M2 stays unaffected.
        mux.EnableMux(true);
        Assert.True(system.IsMuxModuleEnabled() && system.IsMuxModuleEnabled("M3") && !system.IsMuxModuleEnabled("M1"));
        Assert.True(system.IsDataModuleForEnabledMux("M1") && !system.IsDataModuleForEnabledMux("M2"));
        Assert.Equal("M1", system.GetDataModuleForEnabledMuxIdentifier("M3"));
        string[] ids = Ids(system);
        // The mux's ClkGen, DataIn, DataOut and ClnClkOut replace M1's data channels, giving 20
        // ids in all. The mux ClkGen refers back to M1.ClkGen.
        Assert.Equal(new[] { "M1.System", "M1.Simulation1", "M1.Simulation2", "M1.TrigOut", "M1.SysOutA", "M1.SysOutB", "M1.CtrlOutA",
            "M1.SysInA", "M1.SysInB", "M1.CtrlInA", "M1.CtrlInB", "M3.ClkGen", "M3.DataIn", "M3.DataOut", "M3.ClnClkOut" }, ids.Take(15));
        Assert.Equal(20, ids.Length);
        Assert.Equal("M1.ClkGen", system.GetAllChannels<M8062AClkGenChannel>().Single().DataModuleClkGenChannel.Identifier);
        mux.EnableMux(false);
        Assert.Equal(31, Ids(system).Length);
    }

    [Fact]
    public void ConnectedMuxFollowsTheModeItSetsAndDeletesGroupsOnAModeChange()
    {
        // The status reply refers in braces to the mode query, so status follows the mode the mux
        // set; it names M5 as the data location.
        VFAgM8000 system = Start(Create(), "(M1-M8041A)(M2-M8051A)(M3-M8062A)(M5-M8041A)",
            "(M1.ClkGen,M1.DataOut1,M1.TrigOut,M2.DataOut1,M3.ClkGen,M3.DataOut,M5.ClkGen,M5.DataOut1,M5.TrigOut)",
            ":SYST:MUX:STAT? 'M3'={:SYST:MUX:MODE? 'M3'},\"M5\",\"TCPIP0::localhost::hislip1::INSTR\"");
        string[] unmuxed = { "M1.ClkGen", "M1.DataOut1", "M1.TrigOut", "M2.DataOut1", "M5.ClkGen", "M5.DataOut1", "M5.TrigOut" };
        M8062AModule mux = system.Modules.OfType<M8062AModule>().Single();
        Assert.Equal(unmuxed, Ids(system));
        // Enabling twice sends one group delete and one mode command, so a call that repeats the
        // current mode sends nothing.
        mux.EnableMux(true);
        mux.EnableMux(true);
        M8000MuxStatus status = mux.GetMuxStatus();
        Assert.Equal((M8000MuxModeE.BOTH, "M5", "TCPIP0::localhost::hislip1::INSTR"), (status.Mode, status.DataLocation, status.VisaResource));
        // With the mux on, M2 and M5's ClkGen and DataOut1 are hidden, while M5.TrigOut stays.
        Assert.Equal(new[] { "M1.ClkGen", "M1.DataOut1", "M1.TrigOut", "M3.ClkGen", "M3.DataOut", "M5.TrigOut" }, Ids(system));
        // The detect command names M5.ClkGen, the data module taken from the status, not the mux's
        // own clock.
        system.GetAllChannels<M8062AClkGenChannel>().Single().DetectClkMultFrequency();
        mux.EnableMux(false);
        Assert.Equal(unmuxed, Ids(system));
        Assert.Equal(new[] { ":SYST:GRO:DEL:ALL", ":SYST:MUX:MODE 'M3',BOTH", ":SOUR:CMUL:FREQ:DET 'M5.ClkGen'", ":SYST:GRO:DEL:ALL",
            ":SYST:MUX:MODE 'M3',NONe" }, Sent());
    }

    [Fact]
    public void AwgModuleGivesItsOutputsAndDrivesItsSystemChannelAndMemory()
    {
        // The pending-apply preset answers 1, so IsApplyPending reads true after Apply.
        M819xAModule awg = Awg(Start(Create(), Options, Channels, ":SYST:APPL:PEND? 'M4.System'=1"));
        Assert.Equal("M4.DataOut3", awg.GetDataOutChannel(3).Identifier);
        awg.SystemChannel.DisableAutoUpdate();
        awg.SystemChannel.Apply();
        Assert.True(awg.SystemChannel.IsApplyPending());
        awg.SystemChannel.EnableAutoUpdate();
        // EXT memory stops a bound sequence from restarting, and IFO allows it again.
        awg.MemoryConfiguration.Set(M8000MemoryConfigurationE.EXT);
        Assert.False(awg.BoundSequenceCanBeRestarted);
        awg.MemoryConfiguration.Set(M8000MemoryConfigurationE.IFO);
        Assert.True(awg.BoundSequenceCanBeRestarted);
        Assert.Equal(new[] { ":SYST:AUTO:UPD 'M4.System',0", ":SYST:APPL 'M4.System'", ":SYST:AUTO:UPD 'M4.System',1",
            ":SOUR:MEM:CONF 'M4',EXT", ":SOUR:MEM:CONF 'M4',IFO" }, Sent());
    }

    /// <summary>
    /// Option 004 gives outputs 1 to 4, and 002 gives outputs 1 and 4. With both options the user
    /// is asked: Yes means four, No means two, and Cancel raises an error. With neither option
    /// there is an error without a question.
    /// </summary>
    [Theory]
    [InlineData("M8195A,004", ResultE.Cancel, 0, "1234")]
    [InlineData("M8196A,002", ResultE.Cancel, 0, "14")]
    [InlineData("M8194A,004,002", ResultE.Yes, 1, "1234")]
    [InlineData("M8054A,002,004", ResultE.No, 1, "14")]
    [InlineData("M8195A,004,002", ResultE.Cancel, 1, "Number of AWG channels can not be determined")]
    [InlineData("M8196A,R12", ResultE.Cancel, 0, "Unknown number of AWG Channels. Currently only four and two channels are supported.")]
    public void AwgOutputsFollowOption004Or002AndTheUserDecidesBoth(string options, ResultE answer, int questions, string outputs)
    {
        int asked = 0;
        UserInteraction.Answer = (message, caption, buttons, icon) => { asked++; return answer; };
        var system = new TestSystem($"(M1-{options})", AwgChannels, typeof(M8054AModule), typeof(M8194AModule), typeof(M8195AModule), typeof(M8196AModule));
        // The second pass checks that the outcome repeats and that the question is asked at most
        // once, including after Cancel.
        for (int call = 0; call < 2; call++)
        {
            string result;
            try
            {
                // Takes the last character of each identifier, so "M1.DataOut4" contributes '4'.
                result = string.Concat(system.GetAllChannels<IM8000DataOutChannel>().Select(c => ((VFAgM8000Channel)c).Identifier.Last()));
            }
            catch (Exception e)
            {
                result = e.Message;
            }
            Assert.Equal(outputs, result);
        }
        Assert.Equal(questions, asked);
    }

    [Fact]
    public void AwgOutputParametersGoThroughTheSystemAndInterferenceSetsTheMemoryOnce()
    {
        // Offline, values stay in the channel and read back. Enabling random interference sets the
        // module's memory to INT.
        var offline = (M8195AOutChannel)Awg(Create()).GetDataOutChannel(2);
        offline.RandomInterferenceCrestFactor.Set(4);
        Assert.Equal(4.0, offline.RandomInterferenceCrestFactor.Get());
        offline.CouplingModule.EnableRandomInterferenceInterference();
        Assert.Equal(M8000MemoryConfigurationE.INT, offline.CouplingModule.MemoryConfiguration.Get());

        var ch = (M8195AOutChannel)Awg(Start(Create(), Options, Channels)).GetDataOutChannel(1);
        ch.ChannelCoupling.Set(M8000MultiChannelCouplingE.ON);
        ch.RandomInterferenceOutputState.Set(true);
        ch.RandomInterferenceMode.Set(InterferenceMode.DMI);
        ch.RandomInterferenceAmplitude.Set(0.1);
        ch.RandomInterferenceHighestFrequency.Set(2e9);
        ch.RandomInterferenceLowestFrequency.Set(1e6);
        ch.RandomInterferenceCrestFactor.Set(5);
        ch.RandomInterferenceCrestFactorUnit.Set(M8000CrestFactorUnitE.DB);
        ch.SinusoidalInterferenceFrequency.Set(1.5e8);
        ch.MultitoneSinusoidalInterferenceAmplitudeCorrectionFactor.Set(1.25);
        ch.SinusoidalInterferenceSource1.Frequency.Set(3e8);
        ch.SinusoidalInterferenceSource2.Amplitude.Set(0.02);
        // Each setting is sent with the quoted channel as its first argument, and numbers are
        // written without exponents: 2e9 becomes 2000000000.
        Assert.Equal(new[] { ":SOUR:COUP 'M4.DataOut1',ON", ":SOUR:INT:RAND:STAT 'M4.DataOut1',1", ":SOUR:INT:RAND:MODE 'M4.DataOut1',DMI",
            ":SOUR:INT:RAND:AMPL 'M4.DataOut1',0.1", ":SOUR:INT:RAND:FREQ:HIGH 'M4.DataOut1',2000000000", ":SOUR:INT:RAND:FREQ:LOW 'M4.DataOut1',1000000",
            ":SOUR:INT:RAND:CFAC 'M4.DataOut1',5", ":SOUR:INT:RAND:CFAC:UNIT 'M4.DataOut1',DB", ":SOUR:INT:SIN:FREQ 'M4.DataOut1',150000000",
            ":SOUR:INT:SIN:ACOR 'M4.DataOut1',1.25", ":SOUR:INT:SIN:TONE1:FREQ 'M4.DataOut1',300000000", ":SOUR:INT:SIN:TONE2:AMPL 'M4.DataOut1',0.02" }, Sent());
        Assert.Equal(M8000MultiChannelCouplingE.ON, ch.ChannelCoupling.Get());
        Assert.True(ch.RandomInterferenceOutputState.Get());
        Assert.Equal(InterferenceMode.DMI, ch.RandomInterferenceMode.Get());
        Assert.Equal(M8000CrestFactorUnitE.DB, ch.RandomInterferenceCrestFactorUnit.Get());
        Assert.Equal(3e8, ch.SinusoidalInterferenceSource1.Frequency.Get());
        // The amplitude range comes from the presets, since the test adds none of its own.
        Assert.Equal((0, 0.25), (ch.RandomInterferenceAmplitude.GetMin(), ch.RandomInterferenceAmplitude.GetMax()));

        // After DUAL, enabling both kinds of interference sends the INT memory command once in
        // total, and the bound sequence can then no longer restart.
        ch.CouplingModule.MemoryConfiguration.Set(M8000MemoryConfigurationE.DUAL);
        ch.CouplingModule.EnableSinusoidalInterference();
        ch.CouplingModule.EnableRandomInterferenceInterference();
        Assert.Single(Sent(), line => line == ":SOUR:MEM:CONF 'M4',INT");
        Assert.False(ch.AwgModule.BoundSequenceCanBeRestarted);
    }

    [Fact]
    public void M8046AInputSetsCdrSymbolRateAndIntegerEqualization()
    {
        string options = "(M1-M8046A,A32,0A3)", channels = "(M1.DataIn,M1.CtrlOutA)";
        // The MIN and MAX replies of 0 and 3 become the four presets "0" to "3" at 16e9.
        VFAgM8000 system = Start(new TestSystem(options, channels, typeof(M8046AModule)), options, channels,
            ":INP:EQU:LEV? 'M1.DataIn',MIN=0", ":INP:EQU:LEV? 'M1.DataIn',MAX=3");
        M8046ADataInChannel input = system.GetAllChannels<M8046ADataInChannel>().Single();
        // CDR on selects the CDR clock source and off selects CLK; the getter follows each change.
        input.SetInputCdrState(true);
        Assert.True(input.GetInputCdrState());
        input.SetInputCdrState(false);
        Assert.False(input.GetInputCdrState());
        input.SetFollowSystemClock(false);
        input.SetSymbolRate(16e9);
        input.SetInputEqualization("2", 16e9);
        // Only a bare number is accepted as a preset; the rejected calls send nothing.
        Assert.Throws<NotSupportedException>(() => input.SetInputEqualization("Preset 2", 16e9));
        Assert.Throws<NotSupportedException>(() => input.SetInputCdrSecondOrderPeaking(1));
        Assert.Equal(new[] { "0", "1", "2", "3" }, input.GetAvailableInputEqualizationPresets(16e9));
        Assert.Equal(new[] { ":INP:CLOC:SOUR 'M1.DataIn',CDR", ":INP:CLOC:SOUR 'M1.DataIn',CLK", ":INP:CDR:FSYS 'M1.DataIn',0",
            ":INP:CDR:SRAT 'M1.DataIn',16000000000", ":INP:EQU:LEV 'M1.DataIn',2" }, Sent());
    }

    [Fact]
    public void ClockGeneratorDetectsTheMultiplierFrequencyAndM8045ASendsTwice()
    {
        // The single ClkGen of the M8020A layout sends one detect command.
        Start(Create(), Options, Channels).GetAllChannels<M8000ClkGenChannel>().Single().DetectClkMultFrequency();
        Assert.Equal(new[] { ":SOUR:CMUL:FREQ:DET 'M1.ClkGen'" }, Sent());
        string options = "(M2-M8045A,G32)", channels = "(M2.ClkGen,M2.DataOut1)";
        // An M8045A module sends the same detect command twice for one call; the new server holds
        // only these lines.
        Start(new TestSystem(options, channels, typeof(M8045AModule)), options, channels)
            .GetAllChannels<IM8000ClkGenChannel>().Single().DetectClkMultFrequency();
        Assert.Equal(new[] { ":SOUR:CMUL:FREQ:DET 'M2.ClkGen'", ":SOUR:CMUL:FREQ:DET 'M2.ClkGen'" }, Sent());
    }

    [Fact]
    public void TriggerInputIsOnTheChannelsModuleOrOnTheMuxDataModule()
    {
        VFAgM8000 system = Create();
        // Without the mux, the trigger input comes from the channel's own module.
        Assert.Equal("M2.CtrlInA", system.GetTriggerInputSequenceChannelName("M2.DataOut1", "CtrlInA"));
        system.Modules.OfType<M8062AModule>().Single().EnableMux(true);
        // With the mux enabled, the mux channel's trigger input is on M1, its data module.
        Assert.Equal("M1.CtrlInB", system.GetTriggerInputSequenceChannelName("M3.DataOut", "CtrlInB"));
    }
}
