namespace TelbeRen.ValiFrame.Instruments
{
	/// <summary>
	/// One frame of the switch system and the modules read from it.
	/// </summary>
	public class VFSwitchFrame
	{
		public VFSwitchFrame(int frame, string[] modules)
		{
			Frame = frame;
			Modules = modules;
		}

		/// <summary>
		/// The frame number SelectFrame takes.
		/// </summary>
		public int Frame { get; }

		/// <summary>
		/// The module names, module 0 first.
		/// </summary>
		public string[] Modules { get; }
	}
}
