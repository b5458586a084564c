// Stand-in for PcapDotNet.Core (the packet capture library): the capture devices are the machine's network
// adapters, each named as the capture driver names it, with the adapter's id in the name.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;

namespace PcapDotNet.Core
{
    public sealed class LivePacketDevice
    {
        private LivePacketDevice(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static LivePacketDeviceList AllLocalMachine =>
            new LivePacketDeviceList(NetworkInterface.GetAllNetworkInterfaces()
                .Select(adapter => new LivePacketDevice(@"rpcap://\Device\NPF_" + adapter.Id)).ToList());
    }

    public sealed class LivePacketDeviceList : ReadOnlyCollection<LivePacketDevice>
    {
        internal LivePacketDeviceList(IList<LivePacketDevice> devices) : base(devices)
        {
        }
    }
}
