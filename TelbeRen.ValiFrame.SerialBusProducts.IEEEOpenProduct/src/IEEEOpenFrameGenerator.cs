using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using PcapDotNet.Core;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// The instruments of the IEEEOpen frame generator: Ethernet adapter, RAD-Moon signal generator, noise AWG.
    /// </summary>
    public class IEEEOpenFrameGenerator
    {
        /// <summary>
        /// The noise generator starts unconnected at the given address.
        /// </summary>
        public IEEEOpenFrameGenerator(string noiseGeneratorAddress)
        {
            NoiseGeneratorAwg = new VFApm2000(noiseGeneratorAddress);
        }

        public VFEnum<GenericSystemConfigE> NoiseGeneratorType { get; } =
            new VFEnum<GenericSystemConfigE>("Noise generator type", GenericSystemConfigE.EthAPM2000);

        public VFBool NoiseGeneratorConnectAtStartup { get; } = new VFBool("Connect to noise generator at startup", true);

        public IVFArb NoiseGeneratorAwg { get; private set; }

        public int AwgNoiseChannel { get; } = 1;

        public VFRadMoon RadMoon { get; } = new VFRadMoon();

        public string SignalGeneratorType => "RAD-Moon";

        public string SignalGeneratorSerialNumber { get; set; }

        public WaveformGenerator WaveformGeneratorInstrument { get; } = new WaveformGenerator();

        public LivePacketDevice EthernetDevice { get; private set; }

        /// <summary>
        /// Replaces the noise generator by a new driver of the given type and connects it.
        /// </summary>
        public void ConnectToNoiseGenerator(GenericSystemConfigE type, string address)
        {
            NoiseGeneratorAwg.Disconnect();
            NoiseGeneratorType.Value = type;
            var awg = new VFApm2000(address);
            NoiseGeneratorAwg = awg;
            awg.Connect(address, TimeSpan.FromSeconds(5), true, false);
        }

        public void SetNoiseAmplitude(double amplitude)
        {
            NoiseGeneratorAwg.GetChannel(AwgNoiseChannel).SetAmplitude(amplitude);
        }

        /// <summary>
        /// Ethernet adapters of at least minimumSpeed bit/s: adapter id and display text.
        /// </summary>
        public List<KeyValuePair<string, string>> GetAvailableEthernetDeviceNames(double minimumSpeed)
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(a => a.NetworkInterfaceType == NetworkInterfaceType.Ethernet && a.Speed >= minimumSpeed)
                .Select(a => new KeyValuePair<string, string>(a.Id, $"{a.Name} ({a.Speed / 1000000} Mbit/s)"))
                .ToList();
        }

        /// <summary>
        /// Selects the capture device whose name holds the adapter id.
        /// </summary>
        public void SetEthernetDevice(string key)
        {
            EthernetDevice = LivePacketDevice.AllLocalMachine.First(d => d.Name.Contains(key));
        }
    }
}
