/*
 * Drives a switch system over a VISA session with text commands for frame selection and per-module
 * paths. The constructor, Reset and Connect each call UpdateConfiguration, and GetConfiguration
 * calls it again before returning the stored frame array. Connect retries once on a raw socket
 * address when the first attempt fails. Switch commands do nothing while disconnected and wrap
 * send failures in VFInstrumentException, appending the original message.
 */
using System;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
	public partial class VFBit2100 : VFVisaInstrument, IVFSwitch
	{
		/// <summary>
		/// Starts as an empty array rather than null.
		/// </summary>
		VFSwitchFrame[] m_SystemConfiguration = new VFSwitchFrame[0];

		public VFBit2100() : base("TelbeRen BIT-2100 Switch")
		{
			m_model.Value = "BIT-2100 Switch";
			m_company.Value = "TelbeRen";

			UpdateConfiguration();
			DefaultNoErrorString = "+0,\"No Error\"";
		}

		public override void Reset()
		{
			base.Reset();
			try
			{
				UpdateConfiguration();
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not connect to BIT-2100 Switch system.", ex);
			}
		}

		public override void Connect(string address, TimeSpan timeOut, bool queryIdentity, bool performReset)
		{
			try
			{
				base.Connect(address, timeOut, queryIdentity, performReset);
				UpdateConfiguration();
			}
			catch
			{
				try
				{
					// Any failure in the first attempt, including one in UpdateConfiguration,
					// lands here. A case-insensitive "TCPIP...::INST0::INSTR" address is
					// rewritten, e.g. "TCPIP0::host::inst0::INSTR" becomes
					// "TCPIP0::host::5025::SOCKET". Other addresses are retried unchanged.
					if (address.ToUpper().StartsWith("TCPIP") && address.ToUpper().EndsWith("::INST0::INSTR"))
						address = address.Remove(address.Length - "::INST0::INSTR".Length) + "::5025::SOCKET";
					base.Connect(address, timeOut, queryIdentity, performReset);
					UpdateConfiguration();
				}
				catch (Exception ex)
				{
					throw new ApplicationException("Could not connect to BIT-2100 Switch system.", ex);
				}
			}
		}

		public VFSwitchFrame[] GetConfiguration()
		{
			UpdateConfiguration();
			return m_SystemConfiguration;
		}

		public void SelectFrame(int frame)
		{
			if (!Connected) return;
			try
			{
				SendCommand("SEL:FRAM " + frame.ToString());
			}
			catch (Exception ex)
			{
				throw new VFInstrumentException("Could not select frame " + frame.ToString() + " (" + ex.Message + ")", ex);
			}
		}

		public void SetSwitch(int module, int path)
		{
			if (!Connected) return;
			try
			{
				SendCommand("PATH " + module.ToString() + "," + path.ToString());
			}
			catch (Exception ex)
			{
				throw new VFInstrumentException("Could not set module " + module.ToString() + " to " + path.ToString() + " (" + ex.Message + ")", ex);
			}
		}

		/// <summary>
		/// Maps the ports to modules 0 through 3 in order; an exception stops the remaining calls.
		/// </summary>
		public void SetSwitch(int port1, int port2, int port3, int port4)
		{
			SetSwitch(0, port1);
			SetSwitch(1, port2);
			SetSwitch(2, port3);
			SetSwitch(3, port4);
		}

		public override bool SelfTest()
		{
			// Passes only when the self-test query returns 0.
			return (QueryInt("*TST?", "*TST?") == 0);
		}
	}

	/// <summary>
	/// Class used to create instances of VFBit2100.
	/// </summary>
	public class VFInstanceCreator : VFComponent
	{
		public override IVFComponentClass CreateInstance()
		{
			VFBit2100 newInstrument = new VFBit2100();
			((IVFComponentClass)newInstrument).OnCreate();
			return newInstrument;
		}
	}
}
