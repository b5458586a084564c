using System.Collections.Generic;
using System.Text.RegularExpressions;
using RadMoonDriver;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// The RAD-Moon media converter used as signal generator, opened by its serial number.
    /// </summary>
    public class VFRadMoon
    {
        private NeoDevice m_Device;

        public bool Connected => m_Device != null;

        /// <summary>
        /// True when the RAD-Moon runs from an external clock.
        /// </summary>
        public bool ExternalClockNeeded { get; set; }

        public void Connect(string serialNumber)
        {
            Disconnect();
            m_Device = NeoDevices.Open(serialNumber);
        }

        public void Disconnect()
        {
            m_Device?.Close();
            m_Device = null;
        }

        /// <summary>
        /// Serial numbers of every device attached to the driver.
        /// </summary>
        public List<string> GetAvailableNeoDeviceNames()
        {
            return NeoDevices.FindSerialNumbers();
        }

        /// <summary>
        /// A RAD-Moon serial number is RM followed by four digits or capital letters.
        /// </summary>
        public static bool VerifyRadMoonAddress(string serialNumber)
        {
            return Regex.IsMatch(serialNumber, "^RM[0-9A-Z]{4}$");
        }
    }
}
