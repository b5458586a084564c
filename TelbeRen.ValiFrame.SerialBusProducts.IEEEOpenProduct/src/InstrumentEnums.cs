namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Instrument used as the noise generator.
    /// </summary>
    public enum GenericSystemConfigE
    {
        EthAPM2000
    }

    /// <summary>
    /// Connection diagram of the IEEEOpen setup.
    /// </summary>
    public enum DiagrammTypeE
    {
        DirectSignalGeneratorConnection
    }
}
