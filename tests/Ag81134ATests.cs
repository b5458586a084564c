/*
 * Runs the 81134A plug-in against a ScpiInstrumentServer. Each preset is a "query=reply" string,
 * and the server records every line it receives. The constructor switches the current culture to
 * de-DE and Dispose restores it, so every number written or parsed here must ignore the decimal
 * comma. Start builds the server and connects the generator. Sent then flushes the link and
 * returns only the lines written since connecting. Instances made by Create alone are never
 * connected and show the offline behaviour.
 */
extern alias Ag81134A;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ag81134A::TelbeRen.ValiFrame.Instruments;
using ScpiInstrument;
using Xunit;

/// <summary>
/// The 81134A plug-in, created through its VFInstanceCreator, against the SCPI instrument stand-in, then its reply parsing,
/// under a locale with a decimal comma.
/// </summary>
public class Ag81134ATests : IDisposable
{
    /// <summary>
    /// Set only by Start; Dispose uses null-conditional calls, so tests that never connect tear
    /// down without error.
    /// </summary>
    private ScpiInstrumentServer m_Server;
    private VFAg81134A m_Gen;
    /// <summary>
    /// Field initialisers run before the constructor body, so this holds the culture from before
    /// the switch to de-DE.
    /// </summary>
    private readonly CultureInfo m_Culture = CultureInfo.CurrentCulture;

    public Ag81134ATests()
    {
        // de-DE formats 0.8 as "0,8", so a command built with the current culture would show up in
        // the asserted lines.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
    }

    private static VFAg81134A Create() => (VFAg81134A)new VFInstanceCreator().CreateInstance();

    /// <summary>
    /// The second server argument is 0 here; the server's Address is passed on to Connect instead.
    /// </summary>
    private VFAg81134A Start(params string[] presets)
    {
        m_Server = new ScpiInstrumentServer(presets, 0);
        m_Gen = Create();
        m_Gen.Connect(m_Server.Address, TimeSpan.FromSeconds(5), true, false);
        return m_Gen;
    }

    /// <summary>
    /// Lines received after *IDN?, once all sent lines have arrived.
    /// </summary>
    private List<string> Sent()
    {
        // The *OPC? reply comes back only after the server has taken every earlier line, so
        // Received is complete when it is read.
        m_Gen.QueryString("*OPC?");
        List<string> lines = m_Server.Received;
        // Drops the leading *IDN? from Connect and the trailing *OPC?: for [*IDN?, A, B, *OPC?],
        // GetRange(1, 2) gives [A, B].
        return lines.GetRange(1, lines.Count - 2);
    }

    public void Dispose()
    {
        // Disconnects the plug-in before its server is disposed.
        m_Gen?.Disconnect();
        m_Server?.Dispose();
        CultureInfo.CurrentCulture = m_Culture;
    }

    /// <summary>
    /// Offline the plug-in reports two channels, numbered from 1, so 0 and 3 return null. Once
    /// connected, the model in the *IDN? reply decides the count: "81134A" gives 2 and "Ag81133A"
    /// gives 1.
    /// </summary>
    [Theory]
    [InlineData("81134A", 2)]
    [InlineData("Ag81133A", 1)]
    public void StartHasTwoChannelsOfflineAndOneOnAn81133A(string model, int channels)
    {
        VFAg81134A g = Create();
        Assert.Equal(2, g.GetNumberOfChannels());
        Assert.NotNull(g.GetChannel(2));
        Assert.Null(g.GetChannel(0));
        Assert.Null(g.GetChannel(3));

        // Reassigns g to a connected instance; the offline one is left unused.
        g = Start("*IDN?=Agilent Technologies," + model + ",1,1.0");
        Assert.Equal(channels, g.GetNumberOfChannels());
        Assert.NotNull(g.GetChannel(1));
        Assert.Equal(channels == 2, g.GetChannel(2) != null);
    }

    [Fact]
    public void TimingAndLevelsReadBack()
    {
        // Exact equality requires values to round-trip through the wire format under de-DE.
        // Frequency and period agree, since 1 / 2.5e9 = 4e-10.
        VFAg81134A g = Start();
        g.SetFrequency(2.5e9);
        g.SetPeriod(4e-10);
        g.SetAmplitude(1, 0.8);
        g.SetHighLevel(2, 1.2);
        g.SetLowLevel(2, -0.4);
        g.SetOffsetLevel(1, 0.1);
        g.SetTimingDelay(2, 1e-10);
        g.SetPatternLength(1, 64);
        Assert.Equal(2.5e9, g.GetFrequency());
        Assert.Equal(4e-10, g.GetPeriod());
        Assert.Equal(0.8, g.GetAmplitude(1));
        Assert.Equal(1.2, g.GetHighLevel(2));
        Assert.Equal(-0.4, g.GetLowLevel(2));
        Assert.Equal(0.1, g.GetOffsetLevel(1));
        Assert.Equal(1e-10, g.GetTimingDelay(2));
        Assert.Equal(64, g.GetPatternLength(1));
    }

    [Fact]
    public void OutputsAndTriggerReadBack()
    {
        // With a condition reply of 0, IsExternalClockApplied reads true. ReplyIsParsed adds that
        // 3 also gives true and 4 gives false.
        VFAg81134A g = Start(":STATus:QUEStionable:FREQuency:CONDition?=0");
        g.SetOutputPos(1, true);
        g.SetOutputNeg(2, true);
        g.SetOutputCentral(true);
        g.SetTriggerOutput(true);
        g.SetTriggerMode(TriggerOutputModeE.BITS);
        g.SetTriggerSource(TriggerSourceE.EXT);
        g.SetTriggerDivider(4);
        g.SetDelayCtrlInput(2, true);
        g.SetDisplay(false);
        // Enabling the delay-control input on channel 2 sends this sensitivity command. Contains
        // is used, so the test does not pin its position among the other lines.
        Assert.Contains(":SOURce:PM2:SENSitivity 250ps", Sent());
        Assert.True(g.GetOutputPos(1));
        Assert.True(g.GetOutputNeg(2));
        Assert.True(g.GetOutputCentral());
        Assert.True(g.GetTriggerOutput());
        Assert.Equal(TriggerOutputModeE.BITS, g.GetTriggerMode());
        Assert.Equal(TriggerSourceE.EXT, g.GetTriggerSource());
        Assert.Equal(4, g.GetTriggerDivider());
        Assert.True(g.GetDelayCtrlInput(2));
        Assert.False(g.GetDisplay());
        Assert.True(g.IsExternalClockApplied());
    }

    [Fact]
    public void SignalSetupReadBackAndSilentPolarityOffline()
    {
        // Offline, SetFunction and SetPolarity do not throw, and the polarity still reads NORMal.
        VFAg81134A offline = Create();
        offline.SetFunction(FunctionE.BURST, 4, 0);
        offline.SetPolarity(1, PolarityE.COMPlementary);
        Assert.Equal(PolarityE.NORMal, offline.GetPolarity(1));

        // The PRBS reply carries a space after the comma; the shape reply uses the short form
        // "BURS" with a count only.
        VFAg81134A g = Start(":SOUR:FUNC:MOD2?=PRBS, 15", ":SOURce:FUNCtion:SHAPe?=BURS,8");
        g.SetSignalFormat(1, SignalFormatE.R1);
        g.SetSignalPolarity(2, SignalPolarityE.COMPLIMENT);
        g.SetFunctionMode(1, FunctionModeE.DATA, 0);
        g.SetFunctionMode(2, FunctionModeE.PRBS, 15);
        g.SetFunctionShape(FunctionShapeE.BURST, 8, 3);
        g.SetFunction(FunctionE.RBURST, 4, 2);
        g.SetPolarity(1, PolarityE.COMPlementary);
        List<string> sent = Sent();
        // Indexes 3 to 5 assume each earlier setter writes one line. The mode order travels as
        // "PRBS,15". The shape sends "BURST, 8" without the pause of 3, which then reads back as
        // 0.
        Assert.Equal(new[] { ":SOUR:FUNC:MOD2 PRBS,15", ":SOURce:FUNCtion:SHAPe BURST, 8", "FUNCtion RBURST,4,2" },
            new[] { sent[3], sent[4], sent[5] });
        Assert.Equal(SignalFormatE.R1, g.GetSignalFormat(1));
        Assert.Equal(SignalPolarityE.COMPLIMENT, g.GetSignalPolarity(2));
        Assert.Equal(FunctionModeE.DATA, g.GetFunctionMode(1, out int order));
        Assert.Equal(FunctionModeE.PRBS, g.GetFunctionMode(2, out order));
        Assert.Equal(15, order);
        Assert.Equal(FunctionShapeE.BURST, g.GetFunctionShape(out int count, out int pause));
        Assert.Equal(8, count);
        Assert.Equal(0, pause);
        Assert.Equal(PolarityE.COMPlementary, g.GetPolarity(1));
    }

    [Fact]
    public void PatternDataSentAsBlocksAndReadBack()
    {
        // The pattern file has Length=12 and two data lines. Their digits are joined without
        // spaces into "010101011100", twelve characters.
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, new[] { "[Pattern]", "Length=12", "Data=", "0101 0101", "11 00" });
        VFAg81134A g = Start(":DIGital1:PATTern:DATa?=#212ABCDEF012345");
        // Blocks are IEEE 488.2 definite-length blocks: '#', the number of length digits, the
        // length, then the data. For example, "0123" becomes "#14" + "0123".
        g.SetDataHex(1, "ABCDEF012345");
        g.SetDataDual(2, "0123");
        g.SetLongDataFromFile(1, file);
        // The file is deleted as soon as the plug-in has read it.
        File.Delete(file);
        Assert.Equal(new[] { "DIG1:PATT #212ABCDEF012345, HEX", "DIG2:PATT #140123, DUAL", "DIG1:PATT:LDAT #212010101011100" }, Sent());
        Assert.Equal("ABCDEF012345", g.GetDataHex(1));
    }

    [Fact]
    public void ArmingSilentOfflineSentWhenConnected()
    {
        // The same sequence runs once offline and once connected. Only the connected run reaches
        // the server, and the offline run must not throw.
        Action<VFAg81134A> arm = g =>
        {
            g.SetArmLevel(1.5);
            g.SetArmSlope(ArmSlopeE.NEGative);
            g.SetArmSource(ArmSourceE.EXTernal);
            g.SetArmTermination(0);
            g.Arm();
            g.ArmStop();
        };
        arm(Create());
        arm(Start());
        // Levels carry a "V" suffix and a decimal point, not a comma; termination 0 becomes "0V".
        Assert.Equal(new[] { ":ARM:LEVel 1.5V", ":ARM:SLOPe NEGative", ":ARM:SOURce EXTernal", ":ARM:TERM 0V", ":ARM", ":ARM:STOP" }, Sent());
    }

    [Fact]
    public void ChannelControlOffsetFirstAndRanges()
    {
        // The six presets answer the MIN and MAX queries that the range getters read.
        VFAg81134AChannel ch = Start(":FREQ1? MIN=1.5E7", ":FREQ1? MAX=3.35E9", ":VOLT1? MIN=0.05",
            ":VOLT1? MAX=2", ":VOLT1:OFFS? MIN=-2", ":VOLT1:OFFS? MAX=1.5").GetChannel(1);
        ch.SetFrequency(1e8);
        ch.SetLevels(1, 0.2);
        ch.SetHighLevel(0.8);
        ch.SetLowLevel(-0.2);
        ch.SetOutput(true);
        ch.SetOutputComplement(false);
        // SetLevels(1, 0.2) sends the offset before the amplitude. The high-level command has no
        // leading colon. SetOutput(true) also turns on the complement output, which
        // SetOutputComplement(false) then turns off. 1e8 is written in full as 100000000.
        Assert.Equal(new[] { ":FREQ1 100000000", ":VOLT1:OFFS 0.2", ":VOLT1 1", "VOLT1:HIGH 0.8", "VOLT1:LOW -0.2",
            ":OUTP1 ON", ":OUTP1:COMP ON", ":OUTP1:COMP OFF" }, Sent());
        Assert.Equal(1e8, ch.GetFrequency());
        Assert.Equal(1, ch.GetAmplitude());
        Assert.Equal(0.2, ch.GetOffset());
        Assert.True(ch.GetOutput());
        Assert.False(ch.GetComplementOutput());
        Assert.Equal(new[] { 1.5e7, 3.35e9, 0.05, 2, -2, 1.5 }, new[] { ch.GetMinFrequency(), ch.GetMaxFrequency(),
            ch.GetMinAmplitude(), ch.GetMaxAmplitude(), ch.GetMinOffset(), ch.GetMaxOffset() });
    }

    /// <summary>
    /// TRIANGLE and SAWTOOTH both select RAMP and differ only in the symmetry line that follows (50
    /// or 100). The undefined value 99 falls back to SINusoid, and most cases expect no further
    /// line.
    /// </summary>
    [Theory]
    [InlineData(SignalFunctionE.SINE, "SINusoid")]
    [InlineData(SignalFunctionE.NOISE, "NOISe")]
    [InlineData(SignalFunctionE.TRIANGLE, "RAMP", "FUNCtion2:RAMP:SYMMetry 50")]
    [InlineData(SignalFunctionE.SAWTOOTH, "RAMP", "FUNCtion2:RAMP:SYMMetry 100")]
    [InlineData(SignalFunctionE.USER, "USER")]
    [InlineData(SignalFunctionE.BURST, "PULSe")]
    [InlineData(SignalFunctionE.DC, "DC")]
    [InlineData((SignalFunctionE)99, "SINusoid")]
    public void ChannelFunctionSentPerValue(SignalFunctionE function, string sent, params string[] then)
    {
        // Channel 2 puts the number into the header as "FUNCtion2".
        Start().GetChannel(2).SetFunction(function);
        Assert.Equal(new[] { "FUNCtion2 " + sent }.Concat(then), Sent());
    }

    [Fact]
    public void ChannelUserWaveformJitterAndNoise()
    {
        VFAg81134AChannel ch = Start().GetChannel(1);
        // Two points become ":DATA1 VOLATILE, 0.5, -1"; the "VOLATILE" name then selects them as
        // the user function.
        ch.SetUserFunctionData(new[] { 0.5, -1 });
        ch.SetUserFunction("VOLATILE");
        // Sends the third recorded line: a data line with 1000 samples, a second user-function
        // select, then USER, frequency 2e6 and amplitude 2.
        ch.SetJitterByWaveform(1, 2e6, 1, 5);
        // InitNoise selects NOISe, sets the amplitude to 0, and switches on both the output and
        // its complement.
        ch.InitNoise();
        ch.SetNoiseCrestFactor(VFCrestFactorE.PDF3);
        Assert.Equal(0.3, ch.SetNoiseAmplitude(0.3));
        // An undefined crest factor throws before anything is sent, since no extra line appears.
        Assert.Throws<NotImplementedException>(() => ch.SetNoiseCrestFactor((VFCrestFactorE)9));
        List<string> sent = Sent();
        string[] jitter = sent[2].Split(',');
        // 1001 fields: the header plus 1000 samples. Field 51 is therefore sample 50.
        Assert.Equal(1001, jitter.Length);
        Assert.Equal(":DATA1 VOLATILE", jitter[0]);
        // Weights 0.5 each: 0.5 sin(2 pi 50/1000) + 0.5 sin(2 pi 250/1000).
        Assert.Equal(0.6545085, double.Parse(jitter[51], CultureInfo.InvariantCulture), 6);
        // Removes the long data line so the rest can be compared as a whole.
        sent.RemoveAt(2);
        Assert.Equal(new[] { ":DATA1 VOLATILE, 0.5, -1", "FUNC1:USER VOLATILE", "FUNC1:USER VOLATILE", "FUNCtion1 USER",
            ":FREQ1 2000000", ":VOLT1 2", "FUNCtion1 NOISe", ":VOLT1 0", ":OUTP1 ON", ":OUTP1:COMP ON",
            "FUNC1:NOISe:PDFunction PDF3", ":VOLT1 0.3" }, sent);
    }

    /// <summary>
    /// Each case presets one reply and reads it through the matching getter, comparing ToString()
    /// output. A block-framed reply has its "#14" header removed, while a bare reply passes as it
    /// is. "RBUR" maps to DIRECT_OUTPUT with count and pause, and "PATT" yields 0 0. Empty replies
    /// give defaults: PULSE, NORMAL, IMM, and COMPlementary for the pulse polarity.
    /// </summary>
    [Theory]
    [InlineData(":DIGital1:PATTern:DATa?", "#14ABCD", "ABCD")]
    [InlineData(":DIGital1:PATTern:DATa?", "ABCD", "ABCD")]
    [InlineData(":SOURce:FUNCtion:SHAPe?", "PATT", "PATTERN 0 0")]
    [InlineData(":SOURce:FUNCtion:SHAPe?", "RBUR,4,2", "DIRECT_OUTPUT 4 2")]
    [InlineData(":SOUR:FUNC:MOD1?", "PRBS, 31", "PRBS 31")]
    [InlineData(":SOUR:FUNC:MOD1?", "SQUAR", "SQUARE 0")]
    [InlineData(":SOUR:FUNC:MOD1?", "", "PULSE 0")]
    [InlineData(":DIG1:SIGNal:POL?", "INV", "INVERTED")]
    [InlineData(":DIG1:SIGNal:POL?", "", "NORMAL")]
    [InlineData(":SOUR:PULS:POL1?", "NORM", "NORMal")]
    [InlineData(":SOUR:PULS:POL1?", "", "COMPlementary")]
    [InlineData(":DIG1:SIGNal:FORMat?", "NRZ", "NRZ")]
    [InlineData(":DIG1:SIGNal:FORMat?", "RZ", "RZ")]
    [InlineData(":TRIGger:SOURce?", "EDIR", "EDIR")]
    [InlineData(":TRIGger:SOURce?", "IDIR", "IDIR")]
    [InlineData(":TRIGger:SOURce?", "REF", "REF")]
    [InlineData(":TRIGger:SOURce?", "", "IMM")]
    [InlineData(":OUTP0:SOUR?", "PER", "PERIOD")]
    [InlineData(":STATus:QUEStionable:FREQuency:CONDition?", "4", "False")]
    [InlineData(":STATus:QUEStionable:FREQuency:CONDition?", "3", "True")]
    public void ReplyIsParsed(string query, string reply, string expected)
    {
        VFAg81134A g = Start(query + "=" + reply);
        // Only the getter for the query under test is called, so no other query reaches the
        // server.
        var read = new Dictionary<string, Func<object>>
        {
            [":DIGital1:PATTern:DATa?"] = () => g.GetDataHex(1),
            [":SOURce:FUNCtion:SHAPe?"] = () => g.GetFunctionShape(out int count, out int pause) + " " + count + " " + pause,
            [":SOUR:FUNC:MOD1?"] = () => g.GetFunctionMode(1, out int order) + " " + order,
            [":DIG1:SIGNal:POL?"] = () => g.GetSignalPolarity(1),
            [":SOUR:PULS:POL1?"] = () => g.GetPolarity(1),
            [":DIG1:SIGNal:FORMat?"] = () => g.GetSignalFormat(1),
            [":TRIGger:SOURce?"] = () => g.GetTriggerSource(),
            [":OUTP0:SOUR?"] = () => g.GetTriggerMode(),
            [":STATus:QUEStionable:FREQuency:CONDition?"] = () => g.IsExternalClockApplied(),
        };
        Assert.Equal(expected, read[query]().ToString());
    }
}
