namespace TelbeRen.ValiFrame.SerialBusProducts.IEEEOpenProduct
{
    partial class ConnectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox NoiseGeneratorGroupBox;
        private System.Windows.Forms.TextBox NoiseGeneratorAddressTextBox;
        private System.Windows.Forms.Label AwgChannelLabel;
        private System.Windows.Forms.ComboBox AwgChannelComboBox;
        private System.Windows.Forms.Label NoiseGeneratorAddressLabel;
        private System.Windows.Forms.Label NoiseGeneratorTypeLabel;
        private System.Windows.Forms.ComboBox NoiseGeneratorTypeComboBox;
        private System.Windows.Forms.GroupBox MediaConverterGroupBox;
        private System.Windows.Forms.Label MediaConverterAdressLabel;
        private System.Windows.Forms.Button buttonConnections;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button ToggleInstrumentConnections;
        private System.Windows.Forms.Label NoiseGeneratorConnectionStatusLabel;
        private System.Windows.Forms.Label MediaConverterConnectionStatusLabel;
        private System.Windows.Forms.CheckBox NoiseGeneratorerCheckBox;
        private System.Windows.Forms.Label EthernetDeviceLabel;
        private System.Windows.Forms.ComboBox comboBoxEthernetDevice;
        private System.Windows.Forms.ComboBox MediaConverterAdressComboBox;
        private System.Windows.Forms.CheckBox HasExternalClockCheckBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionDialog));
            this.NoiseGeneratorGroupBox = new System.Windows.Forms.GroupBox();
            this.NoiseGeneratorerCheckBox = new System.Windows.Forms.CheckBox();
            this.NoiseGeneratorConnectionStatusLabel = new System.Windows.Forms.Label();
            this.NoiseGeneratorAddressTextBox = new System.Windows.Forms.TextBox();
            this.AwgChannelLabel = new System.Windows.Forms.Label();
            this.AwgChannelComboBox = new System.Windows.Forms.ComboBox();
            this.NoiseGeneratorAddressLabel = new System.Windows.Forms.Label();
            this.NoiseGeneratorTypeLabel = new System.Windows.Forms.Label();
            this.NoiseGeneratorTypeComboBox = new System.Windows.Forms.ComboBox();
            this.MediaConverterGroupBox = new System.Windows.Forms.GroupBox();
            this.MediaConverterAdressComboBox = new System.Windows.Forms.ComboBox();
            this.EthernetDeviceLabel = new System.Windows.Forms.Label();
            this.comboBoxEthernetDevice = new System.Windows.Forms.ComboBox();
            this.MediaConverterConnectionStatusLabel = new System.Windows.Forms.Label();
            this.MediaConverterAdressLabel = new System.Windows.Forms.Label();
            this.buttonConnections = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ToggleInstrumentConnections = new System.Windows.Forms.Button();
            this.HasExternalClockCheckBox = new System.Windows.Forms.CheckBox();
            this.NoiseGeneratorGroupBox.SuspendLayout();
            this.MediaConverterGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // NoiseGeneratorGroupBox
            // 
            this.NoiseGeneratorGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NoiseGeneratorGroupBox.Controls.Add(this.NoiseGeneratorerCheckBox);
            this.NoiseGeneratorGroupBox.Controls.Add(this.NoiseGeneratorConnectionStatusLabel);
            this.NoiseGeneratorGroupBox.Controls.Add(this.NoiseGeneratorAddressTextBox);
            this.NoiseGeneratorGroupBox.Controls.Add(this.AwgChannelLabel);
            this.NoiseGeneratorGroupBox.Controls.Add(this.AwgChannelComboBox);
            this.NoiseGeneratorGroupBox.Controls.Add(this.NoiseGeneratorAddressLabel);
            this.NoiseGeneratorGroupBox.Controls.Add(this.NoiseGeneratorTypeLabel);
            this.NoiseGeneratorGroupBox.Controls.Add(this.NoiseGeneratorTypeComboBox);
            this.NoiseGeneratorGroupBox.Location = new System.Drawing.Point(12, 161);
            this.NoiseGeneratorGroupBox.Name = "NoiseGeneratorGroupBox";
            this.NoiseGeneratorGroupBox.Size = new System.Drawing.Size(354, 158);
            this.NoiseGeneratorGroupBox.TabIndex = 2;
            this.NoiseGeneratorGroupBox.TabStop = false;
            this.NoiseGeneratorGroupBox.Text = "Noise Generator";
            // 
            // NoiseGeneratorerCheckBox
            // 
            this.NoiseGeneratorerCheckBox.AutoSize = true;
            this.NoiseGeneratorerCheckBox.Checked = true;
            this.NoiseGeneratorerCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.NoiseGeneratorerCheckBox.Location = new System.Drawing.Point(9, 19);
            this.NoiseGeneratorerCheckBox.Name = "NoiseGeneratorerCheckBox";
            this.NoiseGeneratorerCheckBox.Size = new System.Drawing.Size(210, 17);
            this.NoiseGeneratorerCheckBox.TabIndex = 20;
            this.NoiseGeneratorerCheckBox.Text = "Connect to Noise Generator Instrument";
            this.NoiseGeneratorerCheckBox.UseVisualStyleBackColor = true;
            this.NoiseGeneratorerCheckBox.CheckedChanged += new System.EventHandler(this.NoiseGeneratorerCheckBox_CheckedChanged);
            // 
            // NoiseGeneratorConnectionStatusLabel
            // 
            this.NoiseGeneratorConnectionStatusLabel.Location = new System.Drawing.Point(106, 124);
            this.NoiseGeneratorConnectionStatusLabel.Name = "NoiseGeneratorConnectionStatusLabel";
            this.NoiseGeneratorConnectionStatusLabel.Size = new System.Drawing.Size(182, 23);
            this.NoiseGeneratorConnectionStatusLabel.TabIndex = 17;
            this.NoiseGeneratorConnectionStatusLabel.Text = "No instruments connected";
            // 
            // NoiseGeneratorAddressTextBox
            // 
            this.NoiseGeneratorAddressTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NoiseGeneratorAddressTextBox.Location = new System.Drawing.Point(109, 99);
            this.NoiseGeneratorAddressTextBox.Name = "NoiseGeneratorAddressTextBox";
            this.NoiseGeneratorAddressTextBox.Size = new System.Drawing.Size(227, 20);
            this.NoiseGeneratorAddressTextBox.TabIndex = 9;
            this.NoiseGeneratorAddressTextBox.Text = "TCPIP::192.168.0.119::hislip0::INSTR";
            // 
            // AwgChannelLabel
            // 
            this.AwgChannelLabel.AutoSize = true;
            this.AwgChannelLabel.Location = new System.Drawing.Point(95, 75);
            this.AwgChannelLabel.Name = "AwgChannelLabel";
            this.AwgChannelLabel.Size = new System.Drawing.Size(46, 13);
            this.AwgChannelLabel.TabIndex = 8;
            this.AwgChannelLabel.Text = "Channel";
            this.AwgChannelLabel.Visible = false;
            // 
            // AwgChannelComboBox
            // 
            this.AwgChannelComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AwgChannelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AwgChannelComboBox.FormattingEnabled = true;
            this.AwgChannelComboBox.Location = new System.Drawing.Point(154, 72);
            this.AwgChannelComboBox.Name = "AwgChannelComboBox";
            this.AwgChannelComboBox.Size = new System.Drawing.Size(102, 21);
            this.AwgChannelComboBox.TabIndex = 7;
            this.AwgChannelComboBox.Visible = false;
            // 
            // NoiseGeneratorAddressLabel
            // 
            this.NoiseGeneratorAddressLabel.AutoSize = true;
            this.NoiseGeneratorAddressLabel.Location = new System.Drawing.Point(57, 103);
            this.NoiseGeneratorAddressLabel.Name = "NoiseGeneratorAddressLabel";
            this.NoiseGeneratorAddressLabel.Size = new System.Drawing.Size(45, 13);
            this.NoiseGeneratorAddressLabel.TabIndex = 6;
            this.NoiseGeneratorAddressLabel.Text = "Address";
            // 
            // NoiseGeneratorTypeLabel
            // 
            this.NoiseGeneratorTypeLabel.AutoSize = true;
            this.NoiseGeneratorTypeLabel.Location = new System.Drawing.Point(31, 45);
            this.NoiseGeneratorTypeLabel.Name = "NoiseGeneratorTypeLabel";
            this.NoiseGeneratorTypeLabel.Size = new System.Drawing.Size(111, 13);
            this.NoiseGeneratorTypeLabel.TabIndex = 5;
            this.NoiseGeneratorTypeLabel.Text = "Noise Generator Type";
            // 
            // NoiseGeneratorTypeComboBox
            // 
            this.NoiseGeneratorTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NoiseGeneratorTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.NoiseGeneratorTypeComboBox.FormattingEnabled = true;
            this.NoiseGeneratorTypeComboBox.Location = new System.Drawing.Point(154, 42);
            this.NoiseGeneratorTypeComboBox.Name = "NoiseGeneratorTypeComboBox";
            this.NoiseGeneratorTypeComboBox.Size = new System.Drawing.Size(102, 21);
            this.NoiseGeneratorTypeComboBox.TabIndex = 4;
            // 
            // MediaConverterGroupBox
            // 
            this.MediaConverterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MediaConverterGroupBox.Controls.Add(this.HasExternalClockCheckBox);
            this.MediaConverterGroupBox.Controls.Add(this.MediaConverterAdressComboBox);
            this.MediaConverterGroupBox.Controls.Add(this.EthernetDeviceLabel);
            this.MediaConverterGroupBox.Controls.Add(this.comboBoxEthernetDevice);
            this.MediaConverterGroupBox.Controls.Add(this.MediaConverterConnectionStatusLabel);
            this.MediaConverterGroupBox.Controls.Add(this.MediaConverterAdressLabel);
            this.MediaConverterGroupBox.Location = new System.Drawing.Point(12, 12);
            this.MediaConverterGroupBox.Name = "MediaConverterGroupBox";
            this.MediaConverterGroupBox.Size = new System.Drawing.Size(354, 143);
            this.MediaConverterGroupBox.TabIndex = 13;
            this.MediaConverterGroupBox.TabStop = false;
            this.MediaConverterGroupBox.Text = "Media Converter";
            // 
            // MediaConverterAdressComboBox
            // 
            this.MediaConverterAdressComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MediaConverterAdressComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MediaConverterAdressComboBox.FormattingEnabled = true;
            this.MediaConverterAdressComboBox.Location = new System.Drawing.Point(109, 22);
            this.MediaConverterAdressComboBox.Name = "MediaConverterAdressComboBox";
            this.MediaConverterAdressComboBox.Size = new System.Drawing.Size(227, 21);
            this.MediaConverterAdressComboBox.TabIndex = 22;
            // 
            // EthernetDeviceLabel
            // 
            this.EthernetDeviceLabel.AutoSize = true;
            this.EthernetDeviceLabel.Location = new System.Drawing.Point(16, 87);
            this.EthernetDeviceLabel.Name = "EthernetDeviceLabel";
            this.EthernetDeviceLabel.Size = new System.Drawing.Size(86, 13);
            this.EthernetDeviceLabel.TabIndex = 21;
            this.EthernetDeviceLabel.Text = "Data connection";
            // 
            // comboBoxEthernetDevice
            // 
            this.comboBoxEthernetDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEthernetDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEthernetDevice.FormattingEnabled = true;
            this.comboBoxEthernetDevice.Location = new System.Drawing.Point(109, 83);
            this.comboBoxEthernetDevice.Name = "comboBoxEthernetDevice";
            this.comboBoxEthernetDevice.Size = new System.Drawing.Size(227, 21);
            this.comboBoxEthernetDevice.TabIndex = 20;
            this.comboBoxEthernetDevice.SelectedIndexChanged += new System.EventHandler(this.comboBoxEthernetDevice_SelectedIndexChanged);
            // 
            // MediaConverterConnectionStatusLabel
            // 
            this.MediaConverterConnectionStatusLabel.Location = new System.Drawing.Point(104, 114);
            this.MediaConverterConnectionStatusLabel.Name = "MediaConverterConnectionStatusLabel";
            this.MediaConverterConnectionStatusLabel.Size = new System.Drawing.Size(212, 17);
            this.MediaConverterConnectionStatusLabel.TabIndex = 18;
            this.MediaConverterConnectionStatusLabel.Text = "No instruments connected";
            // 
            // MediaConverterAdressLabel
            // 
            this.MediaConverterAdressLabel.AutoSize = true;
            this.MediaConverterAdressLabel.Location = new System.Drawing.Point(6, 25);
            this.MediaConverterAdressLabel.Name = "MediaConverterAdressLabel";
            this.MediaConverterAdressLabel.Size = new System.Drawing.Size(96, 13);
            this.MediaConverterAdressLabel.TabIndex = 10;
            this.MediaConverterAdressLabel.Text = "Control connection";
            // 
            // buttonConnections
            // 
            this.buttonConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonConnections.Location = new System.Drawing.Point(17, 337);
            this.buttonConnections.Name = "buttonConnections";
            this.buttonConnections.Size = new System.Drawing.Size(97, 38);
            this.buttonConnections.TabIndex = 14;
            this.buttonConnections.Text = "Show connections";
            this.buttonConnections.UseVisualStyleBackColor = true;
            this.buttonConnections.Click += new System.EventHandler(this.buttonConnections_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Location = new System.Drawing.Point(296, 392);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(70, 24);
            this.CloseButton.TabIndex = 15;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ToggleInstrumentConnections
            // 
            this.ToggleInstrumentConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ToggleInstrumentConnections.Location = new System.Drawing.Point(268, 337);
            this.ToggleInstrumentConnections.Name = "ToggleInstrumentConnections";
            this.ToggleInstrumentConnections.Size = new System.Drawing.Size(98, 38);
            this.ToggleInstrumentConnections.TabIndex = 17;
            this.ToggleInstrumentConnections.Text = "Connect Instruments";
            this.ToggleInstrumentConnections.UseVisualStyleBackColor = true;
            this.ToggleInstrumentConnections.Click += new System.EventHandler(this.ToggleInstrumentConnections_Click);
            // 
            // HasExternalClockCheckBox
            // 
            this.HasExternalClockCheckBox.AutoSize = true;
            this.HasExternalClockCheckBox.Location = new System.Drawing.Point(109, 49);
            this.HasExternalClockCheckBox.Name = "HasExternalClockCheckBox";
            this.HasExternalClockCheckBox.Size = new System.Drawing.Size(94, 17);
            this.HasExternalClockCheckBox.TabIndex = 24;
            this.HasExternalClockCheckBox.Text = "External Clock";
            this.HasExternalClockCheckBox.UseVisualStyleBackColor = true;
            this.HasExternalClockCheckBox.CheckedChanged += new System.EventHandler(this.HasExternalClockCheckBox_CheckedChanged);
            // 
            // ConnectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(389, 431);
            this.Controls.Add(this.ToggleInstrumentConnections);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.buttonConnections);
            this.Controls.Add(this.MediaConverterGroupBox);
            this.Controls.Add(this.NoiseGeneratorGroupBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(290, 388);
            this.Name = "ConnectionDialog";
            this.Text = "ConnectionDialog";
            this.Shown += new System.EventHandler(this.VerifyConnectionOnFormOpen);
            this.NoiseGeneratorGroupBox.ResumeLayout(false);
            this.NoiseGeneratorGroupBox.PerformLayout();
            this.MediaConverterGroupBox.ResumeLayout(false);
            this.MediaConverterGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private TelbeRen.ValiFrame.Base.VFEnum<TelbeRen.ValiFrame.Instruments.GenericSystemConfigE> m_NoiseGeneratorType 
            = new TelbeRen.ValiFrame.Base.VFEnum<TelbeRen.ValiFrame.Instruments.GenericSystemConfigE>("Noise generator type",
                TelbeRen.ValiFrame.Instruments.GenericSystemConfigE.EthAPM2000);

        private TelbeRen.ValiFrame.Base.VFString m_AwgAddress = new TelbeRen.ValiFrame.Base.VFString("Noise Generator Address", "TCPIP::192.168.0.166::inst0::INSTR");


    }
}
