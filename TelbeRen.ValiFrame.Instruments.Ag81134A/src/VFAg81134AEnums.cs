/*
 * Enumerations of the settings a stimulus or pulse generator channel can take. Members are
 * numbered from zero in declaration order, so inserting or reordering a member renumbers every
 * later one wherever these values are stored or compared as integers. A member name such as BURST
 * or USER can repeat across these types without clashing, because each enum is its own type.
 */
namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Waveform of a stimulus channel.
    /// </summary>
    public enum SignalFunctionE
    {
        SINE,
        NOISE,
        TRIANGLE,
        SAWTOOTH,
        USER,
        BURST,
        DC
    }

    /// <summary>
    /// Probability density function of a noise signal.
    /// </summary>
    public enum VFCrestFactorE
    {
        PDF1,
        PDF2,
        PDF3,
        PDF4,
        USER
    }

    public enum SignalFormatE
    {
        NRZ,
        RZ,
        R1
    }

    public enum TriggerOutputModeE
    {
        PERIOD,
        BITS
    }

    public enum TriggerSourceE
    {
        IMM,
        EXT,
        EDIR,
        REF,
        IDIR
    }

    public enum FunctionShapeE
    {
        PATTERN,
        BURST,
        DIRECT_OUTPUT
    }

    public enum SignalPolarityE
    {
        NORMAL,
        INVERTED,
        COMPLIMENT
    }

    public enum FunctionE
    {
        BURST,
        RBURST
    }

    public enum FunctionModeE
    {
        PULSE,
        SQUARE,
        DATA,
        PRBS
    }

    public enum PolarityE
    {
        NORMal,
        COMPlementary
    }

    public enum ArmSlopeE
    {
        POSitive,
        NEGative
    }

    public enum ArmSourceE
    {
        IMMediate,
        EXTernal
    }
}
