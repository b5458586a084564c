/*
 * Drives the WinForms ConnectionDialog for an IEEEOpenFrameGenerator through its named controls,
 * clicking buttons with PerformClick. UserInteraction.Answer is replaced so every message is
 * recorded and answered Ok. NEO_DEVICES supplies the device list that the RAD-Moon entries come
 * from. The AWG noise generator is connected to a ScpiInstrumentServer. Other tests read the frame
 * generator's Ethernet adapter list and the connection setups directly. Dispose resets the static
 * hooks, the environment variable and the AWG connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using ScpiInstrument;
using TelbeRen.ValiFrame.Base;
using TelbeRen.ValiFrame.Base.Services;
using TelbeRen.ValiFrame.Base.UserInteraction;
using TelbeRen.ValiFrame.Instruments;
using TelbeRen.ValiFrame.Instruments.IEEEOpenConnectionSetups;
using TelbeRen.ValiFrame.SerialBusProducts.IEEEOpenProduct;
using Xunit;

/// <summary>
/// xUnit does not run tests of one collection in parallel, which keeps the static UserInteraction
/// hooks from being shared between running tests.
/// </summary>
[Collection("UserInteraction")]
public class ConnectionDialogTests : IDisposable
{
    /// <summary>
    /// The generator is built with this address, and it appears in the address box on opening.
    /// </summary>
    private const string UnusedAddress = "TCPIP::127.0.0.1::1::SOCKET";
    private readonly List<string> m_Messages = new List<string>();
    private readonly IEEEOpenFrameGenerator m_FrameGenerator = new IEEEOpenFrameGenerator(UnusedAddress);
    private ConnectionDialog m_Dialog;

    public ConnectionDialogTests()
    {
        // Each message is stored as "icon: message", so tests can match on "Warning: ..." or
        // "Error: ...".
        UserInteraction.Answer = (message, caption, options, icon) => { m_Messages.Add(icon + ": " + message); return ResultE.Ok; };
        // Lists two RAD-Moon entries, RM1234 and RM5678; the VC0001 entry is not listed as a
        // RAD-Moon.
        Environment.SetEnvironmentVariable("NEO_DEVICES", "VC0001,RM1234,RM5678");
    }

    public void Dispose()
    {
        m_Dialog?.Dispose();
        // Closes any AWG connection left open by a test.
        m_FrameGenerator.NoiseGeneratorAwg.Disconnect();
        UserInteraction.Answer = null;
        UserInteraction.ConnectionViewer = null;
        // Environment variables are process-wide, so the device list is cleared for later tests.
        Environment.SetEnvironmentVariable("NEO_DEVICES", null);
    }

    private void Open()
    {
        m_Dialog = new ConnectionDialog(m_FrameGenerator);
        m_Dialog.Show();
    }

    /// <summary>
    /// Searches nested controls too; indexing [0] throws if no control has that name.
    /// </summary>
    private T Get<T>(string name) where T : Control => (T)m_Dialog.Controls.Find(name, true)[0];

    private void Click(string name) => Get<Button>(name).PerformClick();

    [Fact]
    public void Open_ListsRadMoonsAdaptersAndBoundSettings()
    {
        // The stored serial number preselects the matching RAD-Moon entry when the dialog opens.
        m_FrameGenerator.SignalGeneratorSerialNumber = "RM5678";
        m_FrameGenerator.RadMoon.ExternalClockNeeded = true;
        Open();

        var mediaConverters = Get<ComboBox>("MediaConverterAdressComboBox");
        Assert.Equal(new[] { "RAD-Moon (RM1234)", "RAD-Moon (RM5678)" },
            mediaConverters.Items.Cast<KeyValuePair<string, string>>().Select(item => item.Value));
        Assert.Equal("RAD-Moon (RM5678)", mediaConverters.Text);
        var adapters = Get<ComboBox>("comboBoxEthernetDevice").Items.Cast<KeyValuePair<string, string>>().ToList();
        // The adapter list equals the generator's list for a minimum of 1e9, which is 1 Gb/s since
        // adapter speeds are in bits per second.
        Assert.Equal(m_FrameGenerator.GetAvailableEthernetDeviceNames(1e9), adapters);
        // The warning appears exactly when the list is empty, so the test holds on machines with
        // or without such an adapter.
        Assert.Equal(adapters.Count == 0, m_Messages.Contains("Warning: No suitable Ethernet device found"));
        Assert.Equal(GenericSystemConfigE.EthAPM2000, Get<ComboBox>("NoiseGeneratorTypeComboBox").SelectedItem);
        Assert.Equal(UnusedAddress, Get<TextBox>("NoiseGeneratorAddressTextBox").Text);
        Assert.True(Get<CheckBox>("HasExternalClockCheckBox").Checked);
    }

    [Fact]
    public void Open_WarnsWhenNoRadMoonIsAttached()
    {
        // With only "RM12" as a candidate, no RAD-Moon is listed and a warning is shown.
        Environment.SetEnvironmentVariable("NEO_DEVICES", "VC0001,RM12");
        Open();

        Assert.Empty(Get<ComboBox>("MediaConverterAdressComboBox").Items);
        Assert.Contains("Warning: No suitable RAD-Moon found", m_Messages);
    }

    [Fact]
    public void ConnectInstruments_ConnectsBothAndDisconnectEndsThem()
    {
        using (var awg = new ScpiInstrumentServer(new[] { "*IDN?=TelbeRen,APM2000,0001,1.0", ":FREQ:RAST?=2.5E9" }, 0))
        {
            Open();
            Get<TextBox>("NoiseGeneratorAddressTextBox").Text = awg.Address;
            // One click connects both instruments: the AWG gets the initialising commands shown,
            // then has its raster rate queried.
            Click("ToggleInstrumentConnections");

            Assert.True(m_FrameGenerator.RadMoon.Connected);
            Assert.True(m_FrameGenerator.NoiseGeneratorAwg.Connected);
            Assert.Equal(new[] { "*IDN?", ":DEL1 0", ":FUNC1 SINE", ":VOLT1 0", ":OUTP1 OFF", ":FREQ:RAST?" }, awg.Received);
            // The raster reply "2.5E9" becomes the sample rate of the waveform generator's AWG.
            Assert.Equal(2.5e9, m_FrameGenerator.WaveformGeneratorInstrument.Awg.SampleRate);
            Assert.Equal("Noise Generator connected", Get<Label>("NoiseGeneratorConnectionStatusLabel").Text);
            Assert.Equal("Signal Generator connected", Get<Label>("MediaConverterConnectionStatusLabel").Text);
            // While connected the address box is locked and the button offers Disconnect; a second
            // click reverses both.
            Assert.False(Get<TextBox>("NoiseGeneratorAddressTextBox").Enabled);
            Assert.Equal("Disconnect", Get<Button>("ToggleInstrumentConnections").Text);

            Click("ToggleInstrumentConnections");

            Assert.False(m_FrameGenerator.RadMoon.Connected);
            Assert.False(m_FrameGenerator.NoiseGeneratorAwg.Connected);
            Assert.Equal("Noise Generator not connected", Get<Label>("NoiseGeneratorConnectionStatusLabel").Text);
            Assert.Equal("Connect Instruments", Get<Button>("ToggleInstrumentConnections").Text);
            Assert.DoesNotContain(m_Messages, message => message.StartsWith("Error"));
        }
    }

    [Fact]
    public void ConnectInstruments_ShowsErrorsAndUnlocksControls()
    {
        Open();
        // Clearing the list after the dialog opened leaves the RAD-Moon nothing to connect to, and
        // nothing serves the INSTR address. The click yields two errors, one of them naming the
        // signal generator.
        Environment.SetEnvironmentVariable("NEO_DEVICES", null);
        Get<TextBox>("NoiseGeneratorAddressTextBox").Text = "TCPIP::127.0.0.1::inst0::INSTR";
        Click("ToggleInstrumentConnections");

        Assert.Equal(2, m_Messages.Count(message => message.StartsWith("Error")));
        Assert.Contains(m_Messages, message => message.StartsWith("Error: Could not connect to the signal generator"));
        Assert.Equal("Signal Generator not connected", Get<Label>("MediaConverterConnectionStatusLabel").Text);
        // After the failure the address controls are usable again.
        Assert.True(Get<ComboBox>("MediaConverterAdressComboBox").Enabled);
        Assert.True(Get<TextBox>("NoiseGeneratorAddressTextBox").Enabled);
        Assert.Equal("Connect Instruments", Get<Button>("ToggleInstrumentConnections").Text);
    }

    [Fact]
    public void NoiseGeneratorCheckBox_GreysControlsAndExternalClockWritesToRadMoon()
    {
        Open();
        // Unchecking greys the controls, makes the type setting read-only, and stops connecting at
        // startup.
        Get<CheckBox>("NoiseGeneratorerCheckBox").Checked = false;

        Assert.False(Get<TextBox>("NoiseGeneratorAddressTextBox").Enabled);
        Assert.False(Get<ComboBox>("NoiseGeneratorTypeComboBox").Enabled);
        Assert.Equal(VFAccessRights.ReadOnly, m_FrameGenerator.NoiseGeneratorType.AccessRights.Value);
        Assert.False(m_FrameGenerator.NoiseGeneratorConnectAtStartup.Value);

        // The checkbox writes straight through to the RAD-Moon setting.
        Get<CheckBox>("HasExternalClockCheckBox").Checked = true;
        Assert.True(m_FrameGenerator.RadMoon.ExternalClockNeeded);

        // With the noise generator unchecked, connecting leaves the AWG alone and its controls
        // stay disabled.
        Click("ToggleInstrumentConnections");
        Assert.True(m_FrameGenerator.RadMoon.Connected);
        Assert.False(m_FrameGenerator.NoiseGeneratorAwg.Connected);
        Assert.False(Get<TextBox>("NoiseGeneratorAddressTextBox").Enabled);
        Assert.False(Get<ComboBox>("NoiseGeneratorTypeComboBox").Enabled);

        Get<CheckBox>("NoiseGeneratorerCheckBox").Checked = true;
        Assert.True(Get<ComboBox>("NoiseGeneratorTypeComboBox").Enabled);
        Assert.Equal(VFAccessRights.Editable, m_FrameGenerator.NoiseGeneratorType.AccessRights.Value);
    }

    [Fact]
    public void ShowConnections_ShowsTheSetupOfTheConfiguration()
    {
        VFConnectionSetup shown = null;
        // The hook receives the setup that the Connections button shows.
        UserInteraction.ConnectionViewer = (setup, title) => shown = setup;
        Open();
        Click("buttonConnections");

        // The clock connection is absent because the external clock was not requested in this
        // test; the round-trip test below shows it once HasExternalClk is set.
        Assert.Equal("DirectSignalGeneratorConnection (version 1.0)", shown.Name);
        Assert.Contains("EthAPM2000 noise output -> DUT line", shown.Connections);
        Assert.DoesNotContain("Clock source -> RAD-Moon clock input", shown.Connections);
    }

    [Fact]
    public void Close_ClosesTheDialog()
    {
        Open();
        Click("CloseButton");

        Assert.False(m_Dialog.Visible);
    }

    [Fact]
    public void ConfigurationText_RoundTripsIntoTheSetup()
    {
        var configuration = new IEEEOpenConnectionConfiguration
        {
            Version = "version 2.0",
            DiagramType = DiagrammTypeE.DirectSignalGeneratorConnection,
            NoiseGeneratorType = GenericSystemConfigE.EthAPM2000,
            HasExternalClk = true
        };

        // ToString produces the text that CreateConnectionSetup reads back, carrying the version
        // and clock choice.
        VFConnectionSetup setup = new IEEEOpenConnections().CreateConnectionSetup(configuration.ToString());

        Assert.Equal("DirectSignalGeneratorConnection (version 2.0)", setup.Name);
        Assert.Contains("Clock source -> RAD-Moon clock input", setup.Connections);
    }

    [Fact]
    public void EthernetDeviceNames_KeepEthernetAdaptersOfTheMinimumSpeed()
    {
        NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
        // First throws unless the machine has an Ethernet adapter.
        NetworkInterface ethernet = adapters.First(a => a.NetworkInterfaceType == NetworkInterfaceType.Ethernet);

        // The speed threshold is inclusive: an adapter whose speed equals it is kept, and one bit
        // per second more drops it. A threshold of 0 still excludes adapters of other types.
        Assert.Contains(m_FrameGenerator.GetAvailableEthernetDeviceNames(ethernet.Speed), d => d.Key == ethernet.Id);
        Assert.DoesNotContain(m_FrameGenerator.GetAvailableEthernetDeviceNames(ethernet.Speed + 1), d => d.Key == ethernet.Id);
        Assert.DoesNotContain(m_FrameGenerator.GetAvailableEthernetDeviceNames(0),
            d => adapters.Any(a => a.Id == d.Key && a.NetworkInterfaceType != NetworkInterfaceType.Ethernet));
    }

    [Fact]
    public void SetEthernetDevice_SelectsTheCaptureDeviceOfTheAdapter()
    {
        // Last throws if no adapter qualifies.
        string key = m_FrameGenerator.GetAvailableEthernetDeviceNames(0).Last().Key;
        m_FrameGenerator.SetEthernetDevice(key);

        Assert.Contains(key, m_FrameGenerator.EthernetDevice.Name);
    }
}
