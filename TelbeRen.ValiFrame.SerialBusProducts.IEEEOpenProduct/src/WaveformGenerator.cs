namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Makes the noise waveforms; Awg describes the AWG they are made for.
    /// </summary>
    public class WaveformGenerator
    {
        public ArbParameter Awg { get; set; }
    }
}
