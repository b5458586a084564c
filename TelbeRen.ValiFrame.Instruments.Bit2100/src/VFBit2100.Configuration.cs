using System.Linq;

namespace TelbeRen.ValiFrame.Instruments
{
	public partial class VFBit2100
	{
		/// <summary>
		/// Reads the frames and the modules of each frame from the instrument; does nothing while not connected.
		/// </summary>
		void UpdateConfiguration()
		{
			if (!Connected) return;
			VFSwitchFrame[] frames = new VFSwitchFrame[QueryInt("Frame count", "SYST:FRAM:COUN?")];
			for (int i = 0; i < frames.Length; i++)
				frames[i] = new VFSwitchFrame(i + 1, QueryString("SYST:FRAM:MOD? " + (i + 1).ToString())
					.Split(',').Select(m => m.Trim()).Where(m => m.Length > 0).ToArray());
			m_SystemConfiguration = frames;
		}
	}
}
