namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// An instrument or instrument channel the host drives.
    /// </summary>
    public interface IVFInstrument
    {
    }

    /// <summary>
    /// A channel that outputs a stimulus signal.
    /// </summary>
    public interface IVFStimulus
    {
    }

    /// <summary>
    /// A channel that can output noise.
    /// </summary>
    public interface IVFNoise
    {
    }

    /// <summary>
    /// A pulse or pattern generator.
    /// </summary>
    public interface IVFPulseGenerator
    {
    }
}
