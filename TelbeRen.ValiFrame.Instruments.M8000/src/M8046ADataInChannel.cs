using System;
using System.Collections.Generic;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Analyzer input channel for M8046A; one SCPI channel object serves every implemented
    /// interface through the properties below.
    /// </summary>
    public class M8046ADataInChannel : M8000DataInChannel, IM8000Comparator, IM8000Cdr, IM8000CdrCustomizable,
        IM8000InputEqualizationInteger, IM8000InputEqualization, IM8000ComparatorSensitivity
    {
        private M8046AScpiChannel m_ScpiChannel;

        protected override IDataInScpiChannel ScpiChannel => m_ScpiChannel;

        /// <summary>
        /// Accesses methods and properties for the IM8000Comparator interface, see IM8000Comparator.
        /// </summary>
        public IComparatorScpiChannel ComparatorChannel => m_ScpiChannel;

        /// <summary>
        /// Accesses methods and properties for the IM8000ComparatorSensitivity interface, see IM8000ComparatorSensitivity.
        /// </summary>
        public IComparatorSensitivityScpiChannel ComparatorSensitivityChannel => m_ScpiChannel;

        /// <summary>
        /// Accesses methods and properties for the IM8000InputEqualizationInteger interface, see IM8000InputEqualizationInteger.
        /// </summary>
        public IInputEqualizationIntegerScpiChannel InputEqualizationChannel => m_ScpiChannel;

        /// <summary>
        /// Accesses methods and properties for the ICdrCustomizableScpiChannel interface, see IM8000CdrCustomizable.
        /// </summary>
        public ICdrCustomizableScpiChannel CdrCustomizableScpiChannel => m_ScpiChannel;

        public M8046ADataInChannel(M8000Module module, string identifier) : base(module, identifier)
        {
            m_ScpiChannel = new M8046AScpiChannel(System, identifier);
        }

        public void SetFollowSystemClock(bool enable)
        {
            m_ScpiChannel.FollowSystemClock.Set(enable);
        }

        public void SetSymbolRate(double symbolRate)
        {
            m_ScpiChannel.SymbolRate.Set(symbolRate);
        }

        /// <summary>
        /// Enables/disables the clock/data recovery (CDR) for the DataIn1 and/or DataIn2 channel.
        /// </summary>
        /// <param name="enable">True to enable the clock/data recovery (CDR); False to disable it for the indicated data in channel.</param>
        public void SetInputCdrState(bool enable) // CDR = Clock/data recovery. When set true, the input clock will derived through CDR circuitry.
        {
            if (enable)
            {
                // CDR means the sampling clock is recovered from the data itself.
                m_ScpiChannel.ClockSource.Set(M8000ClockTypeE.CDR);
            }
            else
            {
                // Disabling CDR selects the external clock input; there is no third choice here.
                m_ScpiChannel.ClockSource.Set(M8000ClockTypeE.CLK);
            }
        }

        /// <summary>
        /// Identifies whether the clock/data recovery (CDR) is enabled for the indicated data input channel.
        /// </summary>
        /// <returns>True, if CDR is enabled. Otherwise returns false.</returns>
        public bool GetInputCdrState()
        {
            M8000ClockTypeE clockSelection = m_ScpiChannel.ClockSource.Get(); // Get clock source (Internal CDR or external CLOCK)
            if (clockSelection == M8000ClockTypeE.CDR) // Check which clock source is enabled for DataIn
            {
                return true;
            }

            // Any source other than CDR, including CLK, counts as disabled.
            return false;
        }

        /// <summary>
        /// Second-order peaking is not available on this channel, and the setter always throws.
        /// </summary>
        public bool CanSetInputCdrSecondOrderPeaking => false;

        public void SetInputCdrSecondOrderPeaking(double peaking)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get the interface that is used to control and query the equalization gain from the M8046A.
        /// See <see cref="IM8000InputEqualizationInteger"/> or <see cref="IM8000InputEqualization"/> for more information.
        /// </summary>
        public IInstrumentParameterWithRange<double> Equalization => m_ScpiChannel.InputEqualization; // To actually get/set the equalization, use the interface returned by this function. 

        /// <summary>
        /// Set the input equalization using a preset (which is actually an index from 0 to N). 
        /// </summary>
        /// <param name="preset">The preset must be a positive integer</param>
        /// <param name="dataRate">Not used by this channel.</param>
        public void SetInputEqualization(string preset, double dataRate)
        {
            // Presets are integer indices; any non-integer text, such as a named preset, throws
            // instead of being mapped.
            if (int.TryParse(preset, out int intPreset))
            {
                Equalization.Set(intPreset);
            }
            else
            {
                throw new NotSupportedException(
                    $"M8046 only supports integers as Input Equalization. Equalization {preset} is not available.");
            }
        }

        public List<string> GetAvailableInputEqualizationPresets()
        {
            var presets = new List<string>();

            // Min and max are truncated to int, e.g. range 0..7 yields presets "0" to "7" (eight
            // entries); an empty list results if min exceeds max.
            int minimum = (int)Equalization.GetMin();
            int maximum = (int)Equalization.GetMax();

            for (int val = minimum; val <= maximum; val++)
            {
                presets.Add(val.ToString());
            }

            return presets;
        }

        /// <summary>
        /// Data rate does not affect the available presets on this channel.
        /// </summary>
        public List<string> GetAvailableInputEqualizationPresets(double dataRate)
        {
            return GetAvailableInputEqualizationPresets();
        }

        public int GetNumberOfInputEqualizationPresets()
        {
            // Queries the instrument range again on every call.
            return GetAvailableInputEqualizationPresets().Count;
        }
    }
}
