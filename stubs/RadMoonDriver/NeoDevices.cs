// Stand-in for the RAD-Moon vendor driver and the devices attached to it: the environment variable
// NEO_DEVICES names the serial numbers of the attached devices (comma-separated); unset, none is attached.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RadMoonDriver
{
    public static class NeoDevices
    {
        public static List<string> FindSerialNumbers()
        {
            return (Environment.GetEnvironmentVariable("NEO_DEVICES") ?? "")
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }

        public static NeoDevice Open(string serialNumber)
        {
            if (!FindSerialNumbers().Contains(serialNumber))
                throw new InvalidOperationException($"No device with serial number {serialNumber} is attached.");
            return new NeoDevice();
        }
    }

    /// <summary>
    /// An opened device; Close hands it back to the driver.
    /// </summary>
    public sealed class NeoDevice
    {
        internal NeoDevice()
        {
        }

        public void Close()
        {
        }
    }
}
