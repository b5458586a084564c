/*
 * Runs the BIT-2100 switch plug-in, created through its VFInstanceCreator, against a
 * ScpiInstrumentServer. The presets describe two frames: four SP4T modules and two SP6T modules.
 * Connected connects an instance and hands it back as an IVFSwitch, and Layout renders its
 * configuration as "frame:module,...;...". The tests cover configuration reads at connect and
 * after reset, the port fallback for INSTR addresses, path setting, offline calls, and failures on
 * a lost connection.
 */
extern alias Bit2100;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Bit2100::TelbeRen.ValiFrame.Instruments;
using ScpiInstrument;
using TelbeRen.ValiFrame.Base;
using Xunit;

public class Bit2100Tests
{
    /// <summary>
    /// "*TST?=0" answers SelfTest; the other presets answer the configuration queries sent on
    /// connect.
    /// </summary>
    static readonly string[] Presets = { "*IDN?=TelbeRen,BIT-2100 Switch,SN1,1.0", "*TST?=0", "SYST:FRAM:COUN?=2",
        "SYST:FRAM:MOD? 1=SP4T,SP4T,SP4T,SP4T", "SYST:FRAM:MOD? 2=SP6T,SP6T" };
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

    static IVFSwitch Connected(ScpiInstrumentServer server, string address = null)
    {
        var bit = new VFInstanceCreator().CreateInstance();
        ((VFVisaInstrument)bit).Connect(address ?? server.Address, Timeout, true, false);
        return (IVFSwitch)bit;
    }

    /// <summary>
    /// For the presets this gives "1:SP4T,SP4T,SP4T,SP4T;2:SP6T,SP6T".
    /// </summary>
    static string Layout(IVFSwitch bit) =>
        string.Join(";", bit.GetConfiguration().Select(f => f.Frame + ":" + string.Join(",", f.Modules)));

    [Fact]
    public void Connect_ReadsConfiguration_AndFailureIsApplicationException()
    {
        using (var server = new ScpiInstrumentServer(Presets, 0))
        {
            var bit = (VFVisaInstrument)Connected(server);
            // Connect sends one module query per frame reported by the count, and nothing else.
            Assert.Equal(new[] { "*IDN?", "SYST:FRAM:COUN?", "SYST:FRAM:MOD? 1", "SYST:FRAM:MOD? 2" }, server.Received);
            Assert.Equal("BIT-2100 Switch", bit.Model);
            // A GPIB address on an already connected instance surfaces as ApplicationException.
            Assert.Throws<ApplicationException>(() => bit.Connect("GPIB0::5::INSTR", Timeout, false, false));
        }
    }

    [Fact]
    public void Connect_InstrAddressFallsBackToSocketPort5025()
    {
        // The server listens on 5025, and the INSTR address names no port, so the connection can
        // only succeed there.
        using (var server = new ScpiInstrumentServer(Presets, 5025))
        {
            Connected(server, "TCPIP::127.0.0.1::INST0::INSTR");
            Assert.Contains("SYST:FRAM:COUN?", server.Received);
        }
    }

    [Fact]
    public void Switching_SendsFrameAndPaths()
    {
        using (var server = new ScpiInstrumentServer(Presets, 0))
        {
            var bit = Connected(server);
            bit.SelectFrame(2);
            bit.SetSwitch(1, 2, 3, 4);
            bit.SetSwitch(2, 6);
            // Each reply comes from a live query. Module 2 reads 6, from the later SetSwitch(2,
            // 6), not the 3 from the first call.
            var replies = new[] { "SEL:FRAM?", "PATH? 0", "PATH? 1", "PATH? 2", "PATH? 3" }.Select(((VFVisaInstrument)bit).QueryString);
            Assert.Equal("2 1 2 6 4", string.Join(" ", replies));
        }
    }

    [Fact]
    public void NotConnected_SendsNothing_AndConfigurationIsEmpty()
    {
        // Never connected: every call returns quietly and the configuration stays empty.
        var bit = (IVFSwitch)new VFInstanceCreator().CreateInstance();
        bit.SelectFrame(1);
        bit.SetSwitch(0, 1);
        bit.SetSwitch(1, 2, 3, 4);
        Assert.Empty(bit.GetConfiguration());
    }

    [Fact]
    public void Configuration_Reset_SelfTest()
    {
        using (var server = new ScpiInstrumentServer(Presets, 0))
        {
            var bit = Connected(server);
            Assert.Equal("1:SP4T,SP4T,SP4T,SP4T;2:SP6T,SP6T", Layout(bit));
            ((VFVisaInstrument)bit).Reset();
            var received = server.Received;
            // The line right after *RST is the frame-count query, so a reset reads the
            // configuration again.
            Assert.Equal("SYST:FRAM:COUN?", received[received.IndexOf("*RST") + 1]);
            Assert.True(((VFVisaInstrument)bit).SelfTest());
        }
    }

    [Fact]
    public async Task Switching_LostConnectionIsWrapped()
    {
        // A bare peer that answers the frame count, then drops the connection with a reset.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The peer reads one line and answers "0". The frame count is zero, so Connect sends no
        // module queries.
        var peer = Task.Run(() =>
        {
            var client = listener.AcceptTcpClient();
            var stream = client.GetStream();
            while (stream.ReadByte() != '\n') { }
            stream.Write(Encoding.ASCII.GetBytes("0\n"), 0, 2);
            return client;
        });
        var bit = new VFInstanceCreator().CreateInstance();
        ((VFVisaInstrument)bit).Connect($"TCPIP::127.0.0.1::{((IPEndPoint)listener.LocalEndpoint).Port}::SOCKET", Timeout, false, false);
        using (var client = await peer)
            client.LingerState = new LingerOption(true, 0);
        // Stops the listener so nothing accepts a new connection.
        listener.Stop();
        // A query sees the reset, so every later send fails.
        Assert.ThrowsAny<Exception>(() => ((VFVisaInstrument)bit).SelfTest());
        // The switch call wraps its failure in VFInstrumentException, naming the module and path
        // in the message.
        var ex = Assert.Throws<VFInstrumentException>(() => ((IVFSwitch)bit).SetSwitch(1, 2));
        Assert.StartsWith("Could not set module 1 to 2", ex.Message);
    }

    /// <summary>
    /// Module names are trimmed of spaces. An empty reply gives a frame with no modules ("1:"). A
    /// count of 0 gives no frames even though a module reply is preset.
    /// </summary>
    [Theory]
    [InlineData("2", " SP4T , SP6T", "1:SP4T,SP6T;2:SP4T,SP6T")]
    [InlineData("1", "", "1:")]
    [InlineData("0", "SP4T", "")]
    public void Configuration_RepliesAreParsed(string count, string modules, string layout)
    {
        using (var server = new ScpiInstrumentServer(new[] { "SYST:FRAM:COUN?=" + count, "SYST:FRAM:MOD? 1=" + modules, "SYST:FRAM:MOD? 2=" + modules }, 0))
            Assert.Equal(layout, Layout(Connected(server)));
    }
}
