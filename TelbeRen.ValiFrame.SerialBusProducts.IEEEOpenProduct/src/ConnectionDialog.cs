/*
 * Lets the user pick and connect the frame generator's signal generator and optional noise
 * generator, and choose the Ethernet data device. The constructor binds the controls to settings
 * held on the IEEEOpenFrameGenerator and fills both device lists from what is currently available.
 * The toggle button calls ConnectInstruments or DisconnectInstruments. Both end in
 * UpdateConnectionStatus, which locks or unlocks the controls from the instruments' Connected
 * flags. Connection state lives on the generator's instruments, not in the dialog, so it refreshes
 * again when the form is shown and stays correct across reopenings.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelbeRen.ValiFrame.Base;
using TelbeRen.ValiFrame.UserInterface;
using TelbeRen.ValiFrame.Instruments.IEEEOpenConnectionSetups;
using Services = TelbeRen.ValiFrame.Base.Services;
using UserInteraction = TelbeRen.ValiFrame.Base.UserInteraction;

namespace TelbeRen.ValiFrame.SerialBusProducts.IEEEOpenProduct
{
    public partial class ConnectionDialog : Form
    {
        /// <summary>
        /// Shared frame generator that owns the instruments and settings; every action in the
        /// dialog reads or writes through it.
        /// </summary>
        private Instruments.IEEEOpenFrameGenerator m_IEEEOpenFrameGenerator;

        public ConnectionDialog(Instruments.IEEEOpenFrameGenerator ieeeOpenFrameGenerator)
        {
            m_IEEEOpenFrameGenerator = ieeeOpenFrameGenerator;
            // HasExternalClockCheckBox's CheckedChanged handler is wired inside
            // InitializeComponent, so the next line fires it whenever the value differs from the
            // designer default; it just writes the same flag back to the instrument.
            InitializeComponent();
            HasExternalClockCheckBox.Checked = SignalGeneratorInstrument.ExternalClockNeeded;
            m_NoiseGeneratorType.SetVisibleEnumValues(new Instruments.GenericSystemConfigE[] {Instruments.GenericSystemConfigE.EthAPM2000});
            VFBindingFactory.Bind(NoiseGeneratorTypeComboBox, m_IEEEOpenFrameGenerator.NoiseGeneratorType);
            // Copies the noise generator's current address into the dialog's own string, which the
            // text box edits; ConnectInstruments later reads the edited value from here.
            m_AwgAddress.SetValueAndDefault(m_IEEEOpenFrameGenerator.NoiseGeneratorAwg.Address);
            VFBindingFactory.Bind(NoiseGeneratorAddressTextBox, m_AwgAddress);
            VFBindingFactory.Bind(NoiseGeneratorerCheckBox, m_IEEEOpenFrameGenerator.NoiseGeneratorConnectAtStartup);
            PopulateMediaConverterDeviceCombobox();
            PopulateEthernetDeviceCombobox();
        }
        
        /// <summary>
        /// These three properties read through to the generator on every access instead of caching,
        /// so they always reflect the instrument objects it currently holds.
        /// </summary>
        private Instruments.IVFArb NoiseGeneratorInstrument
        {
            get
            {
                return m_IEEEOpenFrameGenerator.NoiseGeneratorAwg;
            }
        }

        private Instruments.VFRadMoon SignalGeneratorInstrument
        {
            get
            {
                return m_IEEEOpenFrameGenerator.RadMoon;
            }
        }

        private Instruments.WaveformGenerator WaveformGeneratorInstrument
        {
            get
            {
                return m_IEEEOpenFrameGenerator.WaveformGeneratorInstrument;
            }
        }
        
        /// <summary>
        /// The button is disabled for the duration because connecting and disconnecting run
        /// synchronously on the UI thread.
        /// </summary>
        private void ToggleInstrumentConnections_Click(object sender, System.EventArgs e)
        {
            ToggleInstrumentConnections.Enabled = false;
            // If either instrument is connected, both are disconnected; a fresh connect is only
            // attempted when neither is connected.
            if (NoiseGeneratorInstrument.Connected || SignalGeneratorInstrument.Connected)
            {
                DisconnectInstruments();
            }
            else
            {
                ConnectInstruments();

            }
            if(NoiseGeneratorInstrument.Connected || SignalGeneratorInstrument.Connected)
            {
                ToggleInstrumentConnections.Text = "Disconnect";
            }
            else
            {
                ToggleInstrumentConnections.Text = "Connect Instruments";
            }
            ToggleInstrumentConnections.Enabled = true;
        }

        /// <summary>
        /// The two instruments are tried in separate try blocks, so a failure on the signal
        /// generator still lets the noise generator connect, and each failure gets its own message
        /// box.
        /// </summary>
        private void ConnectInstruments()
        {
            try
            {
                MediaConverterAdressComboBox.Enabled = false;
                // With nothing selected (for example, no device was found while populating), the
                // signal generator step is silently skipped.
                if (MediaConverterAdressComboBox.SelectedItem != null)
                {
                    // Items are the pairs added in PopulateMediaConverterDeviceCombobox: Key is
                    // the device serial number, Value the display text.
                    KeyValuePair<string, string> SignalGeneratorKeyValue = (KeyValuePair<string, string>)MediaConverterAdressComboBox.SelectedItem;
                    // The serial is stored before Connect, so it is kept even when Connect throws,
                    // and the next populate preselects that device.
                    m_IEEEOpenFrameGenerator.SignalGeneratorSerialNumber = SignalGeneratorKeyValue.Key;
                    m_IEEEOpenFrameGenerator.RadMoon.Connect(SignalGeneratorKeyValue.Key);
                }
            }
            catch (System.Exception ex)
            {
                string message = "Could not connect to the signal generator. Please make sure that the right drivers are installed (" + ex.Message + ")";
                Services.UserInteraction.ShowMessage(
                    message, $"{ProgramInformation.StandardLabelLong} signal generator",
                    UserInteraction.OptionsE.Ok,
                    UserInteraction.IconE.Error
                );
            }
            // The checkbox is bound to NoiseGeneratorConnectAtStartup, so unchecking it skips the
            // noise generator entirely.
            if(NoiseGeneratorerCheckBox.Checked)
            {
                try
                {
                    NoiseGeneratorAddressTextBox.Enabled = false;
                    m_IEEEOpenFrameGenerator.ConnectToNoiseGenerator(m_IEEEOpenFrameGenerator.NoiseGeneratorType.Value, m_AwgAddress.Value);
                    // After connecting, the configured noise channel is put into a known idle
                    // state: no delay, a sine function, zero amplitude and output off. The AWG
                    // parameters are then handed to the waveform generator.
                    var awgChannel = NoiseGeneratorInstrument.GetChannel(m_IEEEOpenFrameGenerator.AwgNoiseChannel);
                    awgChannel.SetDelay(0);
                    awgChannel.SetFunction(Instruments.SignalFunctionE.SINE);
                    m_IEEEOpenFrameGenerator.SetNoiseAmplitude(0.0);
                    awgChannel.SetOutput(false);
                    WaveformGeneratorInstrument.Awg = NoiseGeneratorInstrument.GetAwgParameter();
                }
                catch (System.Exception ex)
                {
                    Services.UserInteraction.ShowMessage(
                        ex.Message, "Automotive Ethernet noise generator",
                        UserInteraction.OptionsE.Ok,
                        UserInteraction.IconE.Error
                    );
                }
            }
            UpdateConnectionStatus();
        }

        /// <summary>
        /// Each instrument is disconnected only if it exists and is connected, so calling this with
        /// one or neither connected is harmless.
        /// </summary>
        private void DisconnectInstruments()
        {
            if(NoiseGeneratorInstrument != null && NoiseGeneratorInstrument.Connected)
            {
                NoiseGeneratorInstrument.Disconnect();
            }
            if (SignalGeneratorInstrument != null && SignalGeneratorInstrument.Connected)
            {
                SignalGeneratorInstrument.Disconnect();
            }
            UpdateConnectionStatus();
        }

        /// <summary>
        /// While an instrument is connected, its address and type controls stay locked. They are
        /// unlocked when it is not (the noise generator's only while its box is checked), which
        /// also undoes the disabling done in ConnectInstruments after a failed connect.
        /// </summary>
        private void UpdateConnectionStatus()
        {
            if(NoiseGeneratorInstrument.Connected)
            {
                NoiseGeneratorAddressTextBox.Enabled = false;
                NoiseGeneratorTypeComboBox.Enabled = false;
                NoiseGeneratorConnectionStatusLabel.Text = "Noise Generator connected";
            }
            else
            {
                NoiseGeneratorConnectionStatusLabel.Text = "Noise Generator not connected";
                NoiseGeneratorAddressTextBox.Enabled = NoiseGeneratorerCheckBox.Checked;
                NoiseGeneratorTypeComboBox.Enabled = NoiseGeneratorerCheckBox.Checked;
            }
            if (SignalGeneratorInstrument.Connected)
            {
                MediaConverterAdressComboBox.Enabled = false;
                MediaConverterConnectionStatusLabel.Text = "Signal Generator connected";
                HasExternalClockCheckBox.Enabled = false;
            }
            else
            {
                MediaConverterConnectionStatusLabel.Text = "Signal Generator not connected";
                MediaConverterAdressComboBox.Enabled = true;
                HasExternalClockCheckBox.Enabled = true;
            }
            if (NoiseGeneratorInstrument.Connected || SignalGeneratorInstrument.Connected)
            {
                ToggleInstrumentConnections.Text = "Disconnect";
            }
            else
            {
                ToggleInstrumentConnections.Text = "Connect Instruments";
            }
        }

        /// <summary>
        /// Builds the control-connection list from the device names the RadMoon driver reports.
        /// Only names that pass VerifyRadMoonAddress are added. The previously stored serial is
        /// preselected, and the first entry is the fallback.
        /// </summary>
        private void PopulateMediaConverterDeviceCombobox()
        {
            string MediaConverterName = m_IEEEOpenFrameGenerator.SignalGeneratorType.ToString();
            int comboBoxIndex = 0;
            MediaConverterAdressComboBox.Items.Clear();
            MediaConverterAdressComboBox.DisplayMember = "Value";
            List<string> NeoSerialNumbers = new List<string>();
            try
            {
                // On either exception the method returns with the list left empty, so
                // ConnectInstruments finds no selection and skips the signal generator.
                NeoSerialNumbers = m_IEEEOpenFrameGenerator.RadMoon.GetAvailableNeoDeviceNames();
            }
            catch (System.InvalidOperationException e)
            {
                Services.UserInteraction.ShowMessage(
                    e.Message, ProgramInformation.Standard,
                    UserInteraction.OptionsE.Ok,
                    UserInteraction.IconE.Warning
                );
                return;
            }
            catch (System.Exception e)
            {
                Services.UserInteraction.ShowMessage(
                    "Could not load APM1000E driver!", ProgramInformation.Standard,
                    UserInteraction.OptionsE.Ok,
                    UserInteraction.IconE.Warning
                );
                Logging.VFLogger.Instance.Internal(e);
                return;
            }
            foreach (string NeoSerialNumber in NeoSerialNumbers)
            {
                // Display text is the generator type name followed by the serial in parentheses,
                // e.g. serial "A1" shows as "<type> (A1)".
                KeyValuePair<string, string> MediaConverterkvp = new KeyValuePair<string, string>(NeoSerialNumber, MediaConverterName + " (" + NeoSerialNumber + ")");
                if (Instruments.VFRadMoon.VerifyRadMoonAddress(MediaConverterkvp.Key))
                {
                    // Add returns the new item's index; this list is not sorted, so that index
                    // stays valid for SelectedIndex below.
                    int tIndex = MediaConverterAdressComboBox.Items.Add(MediaConverterkvp);
                    if(m_IEEEOpenFrameGenerator.SignalGeneratorSerialNumber == MediaConverterkvp.Key)
                    {
                        comboBoxIndex = tIndex;
                    }
                }
            }
            if (MediaConverterAdressComboBox.Items.Count == 0)
            {
                Services.UserInteraction.ShowMessage(
                $"No suitable {MediaConverterName} found", ProgramInformation.Standard,
                UserInteraction.OptionsE.Ok,
                UserInteraction.IconE.Warning
                );
                return;
            }
            else
            {
                MediaConverterAdressComboBox.SelectedIndex = comboBoxIndex;
            }
        }


        /// <summary>
        /// Lists the network devices the generator reports at or above the minimum speed. A device
        /// is preselected when its key appears inside the generator's current device name; when
        /// several keys match, the last one wins.
        /// </summary>
        private void PopulateEthernetDeviceCombobox()
        {
            int comboBoxIndex = 0;
            comboBoxEthernetDevice.Items.Clear();
            comboBoxEthernetDevice.DisplayMember = "Value";
            // 1,000,000,000 bits per second, i.e. 1 Gbit/s, is the lowest link speed offered.
            double minimumSupportedSpeed = 1000000000; //bit per second --> 1 Gbit
            List<KeyValuePair<string, string>> kvpList = m_IEEEOpenFrameGenerator.GetAvailableEthernetDeviceNames(minimumSupportedSpeed);
            foreach (KeyValuePair<string, string> ethernetDevice in kvpList)
            {
                int tIndex = comboBoxEthernetDevice.Items.Add(ethernetDevice);
                if (m_IEEEOpenFrameGenerator.EthernetDevice != null && m_IEEEOpenFrameGenerator.EthernetDevice.Name.Contains(ethernetDevice.Key))
                {
                    comboBoxIndex = tIndex;
                }
            }

            if (comboBoxEthernetDevice.Items.Count == 0)
            {
                Services.UserInteraction.ShowMessage(
                "No suitable Ethernet device found", ProgramInformation.Standard,
                UserInteraction.OptionsE.Ok,
                UserInteraction.IconE.Warning
                );
                return;
            }

            comboBoxEthernetDevice.SelectedIndex = comboBoxIndex;
            // The explicit call hands the preselected device's key to the generator even if the
            // user never changes the selection.
            comboBoxEthernetDevice_SelectedIndexChanged(null, new System.EventArgs());

        }

        private void comboBoxEthernetDevice_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // With no items, SelectedItem is null, and unboxing it to the KeyValuePair struct
            // would throw.
            if (comboBoxEthernetDevice.Items.Count == 0)
            {
                return;
            }

            KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)comboBoxEthernetDevice.SelectedItem;
            // The choice takes effect immediately on the generator; there is no separate apply
            // step.
            m_IEEEOpenFrameGenerator.SetEthernetDevice(kvp.Key);
        }


        /// <summary>
        /// Builds a connection description from the current noise generator type and the external
        /// clock flag. It is converted to a string, turned into a diagram setup and shown. Any
        /// failure is reported with the form's Name as the caption.
        /// </summary>
        private void buttonConnections_Click(object sender, System.EventArgs e)
        {
            try
            {
                var Setup = new Instruments.IEEEOpenConnectionSetups.IEEEOpenConnectionConfiguration();
                Setup.Version = "version 1.0";
                Setup.DiagramType = Instruments.DiagrammTypeE.DirectSignalGeneratorConnection;
                Setup.NoiseGeneratorType = m_IEEEOpenFrameGenerator.NoiseGeneratorType.Value;
                Setup.HasExternalClk = SignalGeneratorInstrument.ExternalClockNeeded;

                VFConnectionSetup connectionSetup =
                      new Instruments.IEEEOpenConnectionSetups.IEEEOpenConnections().
                          CreateConnectionSetup(Setup.ToString());

                Services.UserInteraction.ShowConnection(connectionSetup, null, "Frame generator connections diagram", null, true);

            }
            catch (System.Exception ex)
            {
                Services.UserInteraction.ShowMessage(
                    "Could not display the connection diagram: (" + ex.Message + ")",
                    Name,
                    UserInteraction.OptionsE.Ok,
                    UserInteraction.IconE.Warning
                    );
            }
        }

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs on Shown, so the dialog reflects instruments that were connected before it opened.
        /// </summary>
        private void VerifyConnectionOnFormOpen(object sender, System.EventArgs e)
        {
            UpdateConnectionStatus();
        }

        /// <summary>
        /// Besides the controls, this switches the bound values between editable and read-only. The
        /// binding then keeps the type and address from being edited while the noise generator is
        /// excluded.
        /// </summary>
        private void NoiseGeneratorerCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            NoiseGeneratorTypeLabel.Enabled = NoiseGeneratorerCheckBox.Checked;
            NoiseGeneratorTypeComboBox.Enabled = NoiseGeneratorerCheckBox.Checked;
            AwgChannelLabel.Enabled = NoiseGeneratorerCheckBox.Checked;
            AwgChannelComboBox.Enabled = NoiseGeneratorerCheckBox.Checked;
            NoiseGeneratorAddressLabel.Enabled = NoiseGeneratorerCheckBox.Checked;
            NoiseGeneratorAddressTextBox.Enabled = NoiseGeneratorerCheckBox.Checked;
            NoiseGeneratorConnectionStatusLabel.Enabled = NoiseGeneratorerCheckBox.Checked;

            if (NoiseGeneratorerCheckBox.Checked)
            {
                m_IEEEOpenFrameGenerator.NoiseGeneratorType.AccessRights.SetValues(VFAccessRights.Editable);
                m_AwgAddress.AccessRights.SetValues(VFAccessRights.Editable);
            }
            else
            {
                m_IEEEOpenFrameGenerator.NoiseGeneratorType.AccessRights.SetValues(VFAccessRights.ReadOnly);
                m_AwgAddress.AccessRights.SetValues(VFAccessRights.ReadOnly);
            }
        }

        /// <summary>
        /// Written straight to the instrument, which buttonConnections_Click reads for the diagram.
        /// UpdateConnectionStatus locks this box while the signal generator is connected.
        /// </summary>
        private void HasExternalClockCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            SignalGeneratorInstrument.ExternalClockNeeded = HasExternalClockCheckBox.Checked;
        }
    }
}
