/*
 * Drives a pulse/pattern generator over VISA by building SCPI-style command strings and parsing
 * the replies to its queries. VFAg81134A creates one VFAg81134AChannel per output reported by
 * GetNumberOfChannels, numbered from 1, and handles instrument-wide timing, pattern, trigger and
 * arm settings; most of these take the channel number as a plain int. Each channel object builds
 * its own per-channel commands and sends them through the inherited SendCommand and Query helpers.
 * Composite steps, such as the jitter waveform or the noise set-up, call the simple setters in a
 * fixed order. Doubles are formatted with the invariant culture, so they go out with a decimal
 * point whatever the local culture is.
 */
using System;
using System.Globalization;

using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// One output of the generator, addressed by its 1-based number in m_Channel, which is spliced
    /// straight after the command keyword, for example ":VOLT2:OFFS?".
    /// </summary>
    public class VFAg81134AChannel : VFVisaInstrumentChannel, IVFStimulus, IVFInstrument, IVFNoise
    {
        /// <summary>
        /// Narrows the inherited parent to the concrete instrument type; the cast throws if the
        /// channel was built with another parent type.
        /// </summary>
        public new VFAg81134A Parent { get => (VFAg81134A)m_Parent; }

        /// <summary>
        /// The channel number is passed in by VFAg81134A's constructor as the array index plus one,
        /// so channel 1 maps to m_Channels[0].
        /// </summary>
        public VFAg81134AChannel(VFAg81134A parent, int channel) : base(parent, channel)
        {
        }

        public double GetMaxOffset()
        {
            // Appending MAX or MIN to a query asks the instrument for the limit of that setting
            // rather than its present value; for channel 1 this sends ":VOLT1:OFFS? MAX".
            return QueryDouble("Max Offset", ":VOLT" + m_Channel + ":OFFS? MAX");
        }

        public double GetMinOffset()
        {
            return QueryDouble("Min Offset", ":VOLT" + m_Channel + ":OFFS? MIN");
        }

        public double GetMaxAmplitude()
        {
            return QueryDouble("Max Amplitude", ":VOLT" + m_Channel + "? MAX");
        }

        public double GetMinAmplitude()
        {
            return QueryDouble("Min Amplitude", ":VOLT" + m_Channel + "? MIN");
        }

        public double GetMaxFrequency()
        {
            return QueryDouble("Max Frequency", ":FREQ" + m_Channel + "? MAX");
        }

        public double GetMinFrequency()
        {
            return QueryDouble("Min Frequency", ":FREQ" + m_Channel + "? MIN");
        }

        public void SetFrequency(double frequency)
        {
            // Uses the per-channel ":FREQn" form, unlike VFAg81134A.SetFrequency, which sends
            // ":SOURce:FREQuency" with no channel number.
            SendCommand(":FREQ" + m_Channel + " " + frequency.ToString(CultureInfo.InvariantCulture));
        }

        public double GetFrequency()
        {
            return QueryDouble("Frequency", ":FREQ" + m_Channel + "?");
        }

        public void SetAmplitude(double amplitude)
        {
            SendCommand(":VOLT" + m_Channel + " " + amplitude.ToString(CultureInfo.InvariantCulture));
        }

        public double GetAmplitude()
        {
            return QueryDouble("Amplitude", ":VOLT" + m_Channel + "?");
        }


        public void SetOffset(double offset)
        {
            SendCommand(":VOLT" + m_Channel + ":OFFS " + offset.ToString(CultureInfo.InvariantCulture));
        }

        public double GetOffset()
        {
            return QueryDouble("Offset", ":VOLT" + m_Channel + ":OFFS?");
        }

        public void SetLevels(double amplitude, double offset)
        {
            // Offset is sent before amplitude; callers that need the other order must call
            // SetAmplitude and SetOffset themselves.
            SetOffset(offset);
            SetAmplitude(amplitude);
        }

        public void SetHighLevel(double voltage)
        {
            // The high and low level commands are built without a leading colon, unlike the other
            // voltage commands in this class.
            SendCommand("VOLT" + m_Channel + ":HIGH " + voltage.ToString(CultureInfo.InvariantCulture));
        }

        public void SetLowLevel(double voltage)
        {
            SendCommand("VOLT" + m_Channel + ":LOW " + voltage.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Switches the normal and the complement output together, with the normal output first, so
        /// both end up in the same state.
        /// </summary>
        public void SetOutput(bool enable)
        {
            SetOutputNormal(enable);
            SetOutputComplement(enable);
        }

        public void SetOutputNormal(bool enable)
        {
            if (enable)
                SendCommand(":OUTP" + m_Channel + " ON");
            else
                SendCommand(":OUTP" + m_Channel + " OFF");
        }

        public double GetTermination()
        {
            throw new NotImplementedException("GetTermination is not implemented");
        }

        public double GetMaxTermination()
        {

            throw new NotImplementedException("GetMaxTermination is not implemented");
        }

        public double GetMinTermination()
        {
            throw new NotImplementedException("GetMinTermination is not implemented");
        }
        public void SetTermination(double dcTermAmplitude)
        {
            throw new NotImplementedException("SetTermination is not implemented");
        }

        public void SetLevels(double amplitude, double offset, double termination)
        {
            throw new NotImplementedException("SetLevels with 3 parameters (amplitude, offset, termination) is not implemented");
        }

        public void SetOutputComplement(bool enable)
        {
            if (enable)
                SendCommand(":OUTP" + m_Channel + ":COMP ON");
            else
                SendCommand(":OUTP" + m_Channel + ":COMP OFF");
        }

        public bool GetOutput()
        {
            // Reads only the normal output's state; the complement output has its own query in
            // GetComplementOutput.
            return QueryBool("Outut State", ":OUTP" + m_Channel + "?");
        }

        public bool GetComplementOutput()
        {
            return QueryBool("Comp. Outut State", ":OUTP" + m_Channel + ":COMP?");
        }

        /// <summary>
        /// Any value without its own case falls back to the sine command. A triangle is a ramp of
        /// 50 % symmetry and a sawtooth one of 100 %.
        /// </summary>
        public void SetFunction(SignalFunctionE function)
        {
            switch (function)
            {
                case SignalFunctionE.NOISE:
                    SendCommand("FUNCtion" + m_Channel + " NOISe");
                    break;

                case SignalFunctionE.SINE:
                    SendCommand("FUNCtion" + m_Channel + " SINusoid");
                    break;

                case SignalFunctionE.TRIANGLE:
                    // The ramp function is selected first and its symmetry is sent as a second
                    // command, which shapes the ramp into the triangle.
                    SendCommand("FUNCtion" + m_Channel + " RAMP");
                    SendCommand("FUNCtion" + m_Channel + ":RAMP:SYMMetry 50");
                    break;

                case SignalFunctionE.SAWTOOTH:
                    SendCommand("FUNCtion" + m_Channel + " RAMP");
                    SendCommand("FUNCtion" + m_Channel + ":RAMP:SYMMetry 100");
                    break;

                case SignalFunctionE.USER:
                    SendCommand("FUNCtion" + m_Channel + " USER");
                    break;
                // A BURST request is sent as the pulse function.
                case SignalFunctionE.BURST:
                    SendCommand("FUNCtion" + m_Channel + " PULSe");
                    break;
                case SignalFunctionE.DC:
                    SendCommand("FUNCtion" + m_Channel + " DC");
                    break;

                default:
                    SendCommand("FUNCtion" + m_Channel + " SINusoid");
                    break;
            }
        }
        public void SetUserFunction(string name)
        {
            // Selects which stored user waveform the USER function plays; SetJitterByWaveform
            // passes "VOLATILE", the same name that SetUserFunctionData writes to.
            SendCommand("FUNC" + m_Channel + ":USER " + name);
        }


        /// <summary>
        /// Each supported crest factor is sent as the probability density function name of the same
        /// spelling.
        /// </summary>
        public void SetNoiseCrestFactor(VFCrestFactorE factor)
        {
            switch (factor)
            {
                case VFCrestFactorE.PDF1:
                    {
                        SendCommand("FUNC" + m_Channel + ":NOISe:PDFunction PDF1");
                        break;
                    }
                case VFCrestFactorE.PDF2:
                    {
                        SendCommand("FUNC" + m_Channel + ":NOISe:PDFunction PDF2");
                        break;
                    }
                case VFCrestFactorE.PDF3:
                    {
                        SendCommand("FUNC" + m_Channel + ":NOISe:PDFunction PDF3");
                        break;
                    }
                case VFCrestFactorE.PDF4:
                    {
                        SendCommand("FUNC" + m_Channel + ":NOISe:PDFunction PDF4");
                        break;
                    }
                case VFCrestFactorE.USER:
                    {
                        SendCommand("FUNC" + m_Channel + ":NOISe:PDFunction USER");
                        break;
                    }
                // Enum values without a case throw instead of sending anything, so the instrument
                // setting stays unchanged.
                default:
                    throw new NotImplementedException("Implement logic for this enum value in VFAg81150A");
            }
        }
        /// <summary>
        /// Uploads sample values as one command, for example data {0.5, -0.25} on channel 1 becomes
        /// ":DATA1 VOLATILE, 0.5, -0.25".
        /// </summary>
        public void SetUserFunctionData(double[] data)
        {
            // 60000 is only the starting capacity; the builder grows beyond it for long arrays.
            System.Text.StringBuilder s = new System.Text.StringBuilder(60000);
            s.Append(":DATA" + m_Channel + " VOLATILE");
            for (int i = 0; i < data.Length; i++)
            {
                s.Append(", " + data[i].ToString(CultureInfo.InvariantCulture));
            }
            SendCommand(s.ToString());
        }
        /// <summary>
        /// Builds a 1000-point waveform that sums two sines, plays it as the user function and
        /// scales it so that the peak setting equals the sum of both amplitudes.
        /// </summary>
        public void SetJitterByWaveform(double amplitude1, double frequency1, double amplitude2, int freqMultiplier)
        {
            double[] data = new double[1000];
            // The weights are normalized to sum to one, for example amplitude1 0.3 and amplitude2
            // 0.1 give a1 0.75 and a2 0.25, so the shape stays within unit range and SetAmplitude
            // sets the real size.
            double a1 = amplitude1 / (amplitude1 + amplitude2);
            double a2 = amplitude2 / (amplitude1 + amplitude2);
            // f1 is the phase step for exactly one sine cycle across the 1000 samples, and f2
            // gives freqMultiplier cycles; a multiplier of 3 puts three cycles of the second tone
            // in one waveform period.
            double f1 = 2 * Math.PI * 1 / 1000;
            double f2 = f1 * freqMultiplier;
            for (int i = 0; i < 1000; i++)
            {

                data[i] = a1 * Math.Sin(f1 * i) + a2 * Math.Sin(f2 * i);
            }
            // The data must be stored before the volatile waveform is selected and the USER
            // function switched on, so the output plays the new samples.
            SetUserFunctionData(data);
            SetUserFunction("VOLATILE");
            SetFunction(SignalFunctionE.USER);
            // The frequency sets the repetition rate of the whole 1000-point waveform, which is
            // also the rate of the first sine.
            SetFrequency(frequency1);
            SetAmplitude(amplitude1 + amplitude2);

        }

        public void InitNoise()
        {
            // Amplitude is set to zero before the output is enabled, so the noise output starts at
            // zero amplitude until SetNoiseAmplitude raises it.
            SetFunction(SignalFunctionE.NOISE);
            SetAmplitude(0);
            SetOutput(true);
        }

        /// <summary>
        /// Returns the requested value rather than reading it back from the instrument.
        /// </summary>
        public double SetNoiseAmplitude(double amplitude)
        {
            SetAmplitude(amplitude);
            return amplitude;
        }
    }

    /// <summary>
    /// The generator as a whole; per-channel methods here take the output number directly, while
    /// GetChannel hands out the channel objects made in the constructor.
    /// </summary>
    public class VFAg81134A : VFVisaInstrument, IVFPulseGenerator, IVFInstrument
    {
        private VFAg81134AChannel[] m_Channels;

        public VFAg81134A() : base("Ag81134A")
        {
            m_model.Value = "Pulse/Pattern Generator";
            m_company.Value = "Agilent Technologies";
            // The channel count is read once during construction, so the array size follows
            // whatever GetNumberOfChannels reports at that moment; when not connected it reports
            // 2.
            m_Channels = new VFAg81134AChannel[GetNumberOfChannels()];
            for (int i = 0; i < m_Channels.Length; i++)
            {
                m_Channels[i] = new VFAg81134AChannel(this, i + 1);
            }
        }
        public VFAg81134AChannel GetChannel(uint channelNo)
        {
            // Valid numbers run from 1 to the current channel count; anything else returns null
            // instead of throwing.
            if (channelNo < 1 || channelNo > GetNumberOfChannels())
                return null;

            return m_Channels[channelNo - 1];
        }
        public void SetFrequency(double frequency)
        {
            SendCommand(":SOURce:FREQuency " + frequency.ToString(CultureInfo.InvariantCulture));
        }

        public double GetFrequency()
        {
            return QueryDouble("Frequency", ":SOURce:FREQuency?");
        }
        public void SetPeriod(double period)
        {
            SendCommand(":SOUR:PULS:PER " + period.ToString(CultureInfo.InvariantCulture));
        }

        public double GetPeriod()
        {
            return QueryDouble("Period", ":SOUR:PULS:PER?");
        }
        public void SetAmplitude(int channel, double amplitude)
        {
            // The level is sent with a "V" unit suffix; SetOffsetLevel sends its value without
            // one.
            SendCommand(":SOUR:VOLT" + channel + ":LEV:IMM:AMPL " + amplitude.ToString(CultureInfo.InvariantCulture) + "V");
        }

        public double GetAmplitude(int channel)
        {
            return QueryDouble("Amplitude", ":SOUR:VOLT" + channel + ":LEV:IMM:AMPL?");
        }

        public void SetHighLevel(int channel, double level)
        {
            SendCommand(":SOUR:VOLT" + channel + ":LEV:IMM:HIGH " + level.ToString(CultureInfo.InvariantCulture) + "V");
        }

        public double GetHighLevel(int channel)
        {
            return QueryDouble("High Level", ":SOUR:VOLT" + channel + ":LEV:IMM:HIGH?");
        }
        public void SetLowLevel(int channel, double level)
        {
            SendCommand(":SOUR:VOLT" + channel + ":LEV:IMM:LOW " + level.ToString(CultureInfo.InvariantCulture) + "V");
        }

        public double GetLowLevel(int channel)
        {
            return QueryDouble("Low Level", ":SOUR:VOLT" + channel + ":LEV:IMM:LOW?");
        }
        public void SetOffsetLevel(int channel, double offset)
        {
            SendCommand(":SOUR:VOLT" + channel + ":LEV:IMM:OFFS " + offset.ToString(CultureInfo.InvariantCulture));
        }

        public double GetOffsetLevel(int channel)
        {
            return QueryDouble("Offset Level", ":SOUR:VOLT" + channel + ":LEV:IMM:OFFS?");
        }
        public void SetOutputPos(int channel, bool value)
        {
            // Booleans are sent as "1" or "0" for the positive output, its negative twin in
            // SetOutputNeg and the other on/off commands of this class.
            SendCommand(":OUTPut" + channel + ":POS " + (value ? "1" : "0"));
        }

        public bool GetOutputPos(int channel)
        {
            return QueryBool("Output Position", ":OUTPut" + channel + ":POS?");
        }

        public void SetTimingDelay(int channel, double delay)
        {
            SendCommand(":SOUR:PULS:DEL" + channel + " " + delay.ToString(CultureInfo.InvariantCulture) + "s");
        }

        public double GetTimingDelay(int channel)
        {
            return QueryDouble("Timing Delay", ":SOUR:PULS:DEL" + channel + "?");
        }
        public void SetPatternLength(int channel, int length)
        {
            SendCommand(":DIGital" + channel + ":PATTern:LENGth " + length);
        }

        public int GetPatternLength(int channel)
        {
            return QueryInt("Pattern Length", ":DIGital" + channel + ":PATTern:LENGth?");
        }
        public void SetSignalFormat(int channel, SignalFormatE format)
        {
            // The enum member name is sent as the parameter text, so each SignalFormatE name must
            // match a keyword the instrument accepts.
            SendCommand(":DIG" + channel + ":SIGNal:FORMat " + format);
        }

        public SignalFormatE GetSignalFormat(int channel)
        {
            string format = QueryString(":DIG" + channel + ":SIGNal:FORMat?");
            SignalFormatE fm = SignalFormatE.NRZ;

            // "NRZ" is tested before "RZ" because every NRZ reply also contains "RZ"; a reply
            // matching none of the three leaves the NRZ default.
            if (format.Contains("NRZ"))
                fm = SignalFormatE.NRZ;
            else if (format.Contains("RZ"))
                fm = SignalFormatE.RZ;
            else if (format.Contains("R1"))
                fm = SignalFormatE.R1;

            return fm;
        }

        public void SetOutputNeg(int channel, bool value)
        {
            SendCommand(":OUTPut" + channel + ":NEG " + (value ? "1" : "0"));
        }

        public bool GetOutputNeg(int channel)
        {
            return QueryBool("Output State", ":OUTPut" + channel + ":NEG?");
        }
        public void SetOutputCentral(bool value)
        {
            SendCommand(":OUTPut:CENTral " + (value ? "1" : "0"));
        }

        public bool GetOutputCentral()
        {
            return QueryBool("Output Central State", ":OUTPut:CENTral?");
        }

        public void SetTriggerMode(TriggerOutputModeE mode)
        {
            // Output number 0 addresses the trigger output, here and in the other OUTP0 and
            // OUTPut0 commands.
            SendCommand(":OUTP0:SOUR " + mode);
        }

        public TriggerOutputModeE GetTriggerMode()
        {
            string output = QueryString(":OUTP0:SOUR?");
            // PERIOD is returned both for a "PER" reply and for any reply that matches neither
            // test.
            TriggerOutputModeE mode = TriggerOutputModeE.PERIOD;

            if (output.Contains("PER"))
                mode = TriggerOutputModeE.PERIOD;

            else if (output.Contains("BITS"))
                mode = TriggerOutputModeE.BITS;

            return mode;
        }
        public void SetTriggerOutput(bool value)
        {
            SendCommand(":OUTPut0:STATe " + (value ? "1" : "0"));
        }

        public bool GetTriggerOutput()
        {
            return QueryBool("Trigger Output state", ":OUTPut0:STATe?");
        }

        public void SetTriggerSource(TriggerSourceE source)
        {
            SendCommand(":TRIGger:SOURce " + source);
        }

        public TriggerSourceE GetTriggerSource()
        {
            // IMM is both the reply matched last and the result when nothing matches.
            TriggerSourceE src = TriggerSourceE.IMM;

            string output = QueryString(":TRIGger:SOURce?");

            if (output.Contains("EDIR"))
                src = TriggerSourceE.EDIR;
            else if (output.Contains("EXT"))
                src = TriggerSourceE.EXT;
            else if (output.Contains("REF"))
                src = TriggerSourceE.REF;
            else if (output.Contains("IDIR"))
                src = TriggerSourceE.IDIR;
            else if (output.Contains("IMM"))
                src = TriggerSourceE.IMM;

            return src;
        }

        public bool IsExternalClockApplied()
        {
            // Bit value 4 of the frequency condition register set means no external clock; for
            // example a reading of 5 gives 5 & 4 = 4 and returns false, while 3 gives 0 and
            // returns true.
            if ((QueryInt("Frequency Condition", ":STATus:QUEStionable:FREQuency:CONDition?") & 0x4) > 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// PATTERN sends the shape alone, BURST adds the repeat count, and DIRECT_OUTPUT adds both
        /// the repeat count and the pause multiplier; for example BURST with 4 sends
        /// ":SOURce:FUNCtion:SHAPe BURST, 4". Any other shape sends nothing.
        /// </summary>
        public void SetFunctionShape(FunctionShapeE shape, int numOfRepeatedData, int pauseMultiplier)
        {
            if (shape == FunctionShapeE.PATTERN)
            {
                SendCommand(":SOURce:FUNCtion:SHAPe " + shape);
            }
            else if (shape == FunctionShapeE.BURST)
            {
                SendCommand(":SOURce:FUNCtion:SHAPe " + shape + ", " + numOfRepeatedData);
            }
            else if (shape == FunctionShapeE.DIRECT_OUTPUT)
            {
                SendCommand(":SOURce:FUNCtion:SHAPe " + shape + ", " + numOfRepeatedData + ", " + pauseMultiplier);
            }
        }
        public FunctionShapeE GetFunctionShape(out int numOfRepeatedData, out int pauseMultiplier)
        {

            FunctionShapeE fs = FunctionShapeE.PATTERN;
            string output = QueryString(":SOURce:FUNCtion:SHAPe?");


            // Both out values are zero unless the reply carries them.
            numOfRepeatedData = 0;
            pauseMultiplier = 0;

            // "RBUR" is tested before "BURS" because a long RBURST reply also contains "BURS".
            if (output.Contains("PATT"))
                fs = FunctionShapeE.PATTERN;

            else if (output.Contains("RBUR"))
            {
                fs = FunctionShapeE.DIRECT_OUTPUT;

                // The numbers are taken from the comma-separated fields after the shape name; a
                // reply with too few fields makes the index or int.Parse throw.
                string[] split = output.Split(',');
                numOfRepeatedData = int.Parse(split[1]);
                pauseMultiplier = int.Parse(split[2]);
            }

            else if (output.Contains("BURS"))
            {
                fs = FunctionShapeE.BURST;

                string[] split = output.Split(',');
                numOfRepeatedData = int.Parse(split[1]);
            }
            return fs;
        }
        /// <summary>
        /// Wraps the pattern in a definite-length block: the digit count of the length, then the
        /// length, then the data; for example "A5F0" has length 4, one digit, and is sent as
        /// "DIG1:PATT #14A5F0, HEX".
        /// </summary>
        public void SetDataHex(int channel, string value)
        {
            long ldata = value.Length;
            long nc = ldata.ToString().Length;
            string wert = nc.ToString() + ldata.ToString() + value;

            SendCommand("DIG" + channel + ":PATT #" + wert + ", HEX");
        }

        public string GetDataHex(int channel)
        {
            // For a block reply, the first digit after "#" is the number of length digits, and
            // that count plus one is cut from the front; "#14A5F0\n" becomes "14A5F0\n", cnt is 2,
            // and the result is "A5F0". A reply without "#" is returned unchanged.
            string output = QueryString(":DIGital" + channel + ":PATTern:DATa?");
            if (output.Contains("#"))
            {
                output = output.Replace("#", "");
                int cnt = int.Parse(output.Substring(0, 1)) + 1;
                output = output.Remove(0, cnt);
                output = output.Replace("\n", "");
            }

            return output;
        }
        public void SetTriggerDivider(int divider)
        {
            SendCommand(":OUTP0:DIV " + divider);
        }
        public int GetTriggerDivider()
        {
            return QueryInt("Trigger divider", ":OUTP0:DIV?");
        }

        public void SetDelayCtrlInput(int channel, bool value)
        {
            // The sensitivity is set to 250ps on every call, including when the input is switched
            // off, and always before the state is sent.
            SendCommand(":SOURce:PM" + channel + ":SENSitivity 250ps");
            SendCommand(":SOURce:PM" + channel + (value ? " ON" : " OFF"));
        }

        public bool GetDelayCtrlInput(int channel)
        {
            return QueryBool("Jitter Modulation state", ":SOURce:PM" + channel + "?");
        }
        /// <summary>
        /// Same block framing as SetDataHex, but the pattern is sent in DUAL format.
        /// </summary>
        public void SetDataDual(int channel, string value)
        {
            long ldata = value.Length;
            long nc = ldata.ToString().Length;
            string wert = nc.ToString() + ldata.ToString() + value;

            SendCommand("DIG" + channel + ":PATT #" + wert + ", DUAL");
        }

        public void SetLongDataFromFile(int channel, string fileName)
        {
            string data = "";
            // The using block closes the file even when the missing-marker exception is thrown.
            using (System.IO.StreamReader file = System.IO.File.OpenText(fileName))
            {
                string linedata = file.ReadLine();

                // Skips the line read above plus every line up to and including the first one
                // containing "Data="; a file without that marker throws InvalidDataException.
                do
                {
                    linedata = file.ReadLine() ?? throw new System.IO.InvalidDataException("No \"Data=\" line in " + fileName);
                }
                while (!linedata.Contains("Data="));
                // Every line after the marker line is appended with no separator, so line breaks
                // in the file do not reach the pattern; an empty tail appends nothing, because
                // ReadLine then returns null.
                do
                {
                    data += file.ReadLine();
                }
                while (!file.EndOfStream);
            }

            // Leerzeichen raus
            while (data.IndexOf(" ") != -1)
            {
                data = data.Remove(data.IndexOf(" "), 1);
            }
            // Länge rein
            long ld = data.Length;
            long nc = ld.ToString().Length;
            // The block is built with the same length prefix as SetDataHex; for example the data
            // "10 01" loses its space, becoming "1001", and is sent as "#141001", with no format
            // suffix.
            string wert = "#" + nc.ToString() + ld.ToString() + data;

            // Sende an den Generator
            SendCommand("DIG" + channel + ":PATT:LDAT " + wert);
        }


        public void SetSignalPolarity(int channel, SignalPolarityE polarity)
        {
            SendCommand(":DIG" + channel + ":SIGNal:POL " + polarity);
        }
        public SignalPolarityE GetSignalPolarity(int channel)
        {
            SignalPolarityE polarity = SignalPolarityE.NORMAL;
            string output = QueryString(":DIG" + channel + ":SIGNal:POL?");
            // A reply that matches none of the three tests leaves the NORMAL default.
            if (output.Contains("COMP"))
                polarity = SignalPolarityE.COMPLIMENT;
            else if (output.Contains("INV"))
                polarity = SignalPolarityE.INVERTED;
            else if (output.Contains("NORM"))
                polarity = SignalPolarityE.NORMAL;

            return polarity;
        }

        public void SetFunction(FunctionE function, int repetitions, int pause)
        {
            // When not connected, the call does nothing and reports nothing; the arm and polarity
            // setters below behave the same way.
            if (!Connected)
                return;

            // BURST appends the repetition count and RBURST appends the count and the pause, for
            // example "FUNCtion RBURST,8,2"; other functions ignore both numbers.
            string txt = "FUNCtion " + function;
            if (function == FunctionE.BURST)
                txt = txt + "," + repetitions;
            if (function == FunctionE.RBURST)
                txt = txt + "," + repetitions + "," + pause;

            SendCommand(txt);
        }

        public void SetFunctionMode(int channel, FunctionModeE mode, int valuePRBS)
        {
            // Only PRBS takes a second parameter; for the other modes valuePRBS is ignored.
            if (mode == FunctionModeE.PRBS)
                SendCommand(":SOUR:FUNC:MOD" + channel + " " + mode + "," + valuePRBS);
            else
                SendCommand(":SOUR:FUNC:MOD" + channel + " " + mode);
        }

        public FunctionModeE GetFunctionMode(int channel, out int valuePRBS)
        {
            FunctionModeE mode = FunctionModeE.PULSE;
            string output = QueryString(":SOUR:FUNC:MOD" + channel + "?");
            valuePRBS = 0;
            if (output.Contains("PULS"))
                mode = FunctionModeE.PULSE;
            else if (output.Contains("SQUAR"))
                mode = FunctionModeE.SQUARE;
            else if (output.Contains("DAT"))
                mode = FunctionModeE.DATA;
            else if (output.Contains("PRBS"))
            {
                mode = FunctionModeE.PRBS;
                // Everything from character index 6 of the reply is parsed as the PRBS value, so
                // the number must begin at that position or int.Parse throws.
                valuePRBS = int.Parse(output.Substring(6));
            }

            return mode;
        }

        public void SetPolarity(int channel, PolarityE pol)
        {
            if (!Connected)
                return;
            SendCommand(":SOUR:PULS:POL" + channel + " " + pol);
        }

        public PolarityE GetPolarity(int channel)
        {
            // Returns NORMal without querying when disconnected, and COMPlementary for any reply
            // that does not contain "NORM".
            if (!Connected)
                return PolarityE.NORMal;
            string result = QueryString(":SOUR:PULS:POL" + channel + "?");
            if (result.Contains("NORM"))
                return PolarityE.NORMal;
            else
                return PolarityE.COMPlementary;
        }

        public void SetArmLevel(double level)
        {
            if (!Connected)
                return;
            SendCommand(":ARM:LEVel " + level.ToString(CultureInfo.InvariantCulture) + "V");
        }

        public void SetArmSlope(ArmSlopeE slope)
        {
            if (!Connected)
                return;
            SendCommand(":ARM:SLOPe " + slope);
        }

        public void SetArmSource(ArmSourceE source)
        {
            if (!Connected)
                return;
            SendCommand(":ARM:SOURce " + source);
        }

        public void SetArmTermination(double voltage)
        {
            if (!Connected)
                return;
            SendCommand(":ARM:TERM " + voltage.ToString(CultureInfo.InvariantCulture) + "V");
        }

        public void Arm()
        {
            if (!Connected)
                return;
            SendCommand(":ARM"); // ARM
        }

        public void ArmStop()
        {
            if (!Connected)
                return;
            SendCommand(":ARM:STOP"); //ARM:STOP
        }
        public void SetDisplay(bool display)
        {
            SendCommand(":DISP " + (display ? "1" : "0"));
        }
        public bool GetDisplay()
        {
            return QueryBool("Front Panel Display", ":DISP?");
        }

        /// <summary>
        /// Reports 2 without touching the instrument when disconnected; otherwise a model string
        /// containing "Ag81133A" gives 1 channel and anything else gives 2.
        /// </summary>
        public int GetNumberOfChannels()
        {
            if (!Connected)
                return 2;

            if (this.Model.Contains("Ag81133A"))
                return 1;
            else
                return 2;
        }
    }
    public class VFInstanceCreator : VFComponent
    {
        /// <summary>
        /// Builds the instrument and runs its OnCreate step before handing it out, so callers
        /// receive an already-initialized component.
        /// </summary>
        public override IVFComponentClass CreateInstance()
        {
            IVFComponentClass comp = new VFAg81134A();
            comp.OnCreate();
            return comp;
        }
    }
}
