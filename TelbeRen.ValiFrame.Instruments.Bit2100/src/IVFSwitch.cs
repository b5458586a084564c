namespace TelbeRen.ValiFrame.Instruments
{
	/// <summary>
	/// The operations of a switch system.
	/// </summary>
	public interface IVFSwitch
	{
		VFSwitchFrame[] GetConfiguration();
		void SelectFrame(int frame);
		void SetSwitch(int module, int path);
		void SetSwitch(int port1, int port2, int port3, int port4);
	}
}
