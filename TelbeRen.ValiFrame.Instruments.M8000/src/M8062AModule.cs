/*
 * Models the M8062A mux module. It wraps a SCPI module object that reads and sets the mux mode,
 * and it builds clock generator, data, clean clock output and simulation channels from its channel
 * names. Its channels are usable only while System reports this mux as enabled. Its clock
 * generator channel is then linked to the clock generator of the M8041A data module that System
 * names for this mux. Mux state comes from parsing the instrument's reply when connected and from
 * a locally kept offline state otherwise. EnableMux updates both and deletes all groups on a mode
 * change.
 */
using System;
using System.Collections.Generic;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    public class M8062AModule : M8000Module
    {
        /// <summary>
        /// Created in the constructor from System and Identifier; every mux read and write in this
        /// class goes through it.
        /// </summary>
        private M8062AScpiModule m_ScpiModule;
        /// <summary>
        /// GetMuxStatus returns this while disconnected: the mux starts off, with data location M1,
        /// until EnableMux changes the mode.
        /// </summary>
        private M8000MuxStatus m_OfflineMuxState = new M8000MuxStatus
            {Mode = M8000MuxModeE.NONe, DataLocation = "M1", VisaResource = ""};

        public M8062AModule(VFAgM8000 system, string identifier, IEnumerable<string> options,
            IEnumerable<string> channelIdentifiers)
            : base("M8062A", system, identifier, options, channelIdentifiers)
        {
            m_ScpiModule = new M8062AScpiModule(System, Identifier);
        }

        internal override IEnumerable<VFAgM8000Channel> CreateChannels()
        {
            var channels = new List<VFAgM8000Channel>();

            foreach (var channelName in ChannelIdentifiers)
            {
                var channelIdentifier = $"{Identifier}.{channelName}";

                // Data channels need exact name matches. Numbered data input names are skipped by
                // the prefix check that follows, which must stay after the exact DataIn check or
                // the plain input would be skipped as well.
                if (channelName.Equals(M8000Channels.DataOut))
                {
                    channels.Add(new M8062ADataOutChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.DataIn))
                {
                    channels.Add(new M8062ADataInChannel(this, channelIdentifier));
                }
                else if (channelName.StartsWith(M8000Channels.DataIn))
                    continue;
                else if (channelName.Equals(M8000Channels.ClkGen))
                {
                    channels.Add(new M8062AClkGenChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.ClnClkOut))
                {
                    channels.Add(new VFAgM8000ClnClkOutChannelMux(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.ElectIdleIn))
                    continue;
                else if (channelName.Equals(M8000Channels.Simulation))
                {
                    channels.Add(new VFAgM8000SimulationChannel(this, channelIdentifier));
                }
                else if (channelName.Equals(M8000Channels.MuxMode))
                    continue;
                else if (channelName.Equals(M8000Channels.ClkOut))
                    continue;
                else if (channelName.Equals(M8000Channels.System) || 
                         channelName.Equals(M8000Channels.RefClkOut) ||
                         channelName.Equals(M8000Channels.TrigOut) ||
                         channelName.StartsWith(M8000Channels.SysOut) ||
                         channelName.StartsWith(M8000Channels.CtrlOut) ||
                         channelName.StartsWith(M8000Channels.SysIn) ||
                         channelName.StartsWith(M8000Channels.CtrlIn))
                {
                    // ElectIdleIn, MuxMode and ClkOut are accepted above without a channel, while
                    // these names abort creation with an exception.
                    throw new Exception($"Channel type '{channelIdentifier}' is not supported by module type 'M8062A'");
                }
                else
                {
                    throw new Exception($"Unknown channel type '{channelIdentifier}'");
                }
            }

            return channels;
        }

        internal override IEnumerable<VFAgM8000Channel> GetActiveChannels(List<VFAgM8000Channel> allChannels)
        {
            var usableChannels = new List<VFAgM8000Channel>();

            // Asked with this module's identifier; when it returns false, the mux contributes no
            // channels at all.
            if (System.IsMuxModuleEnabled(Identifier)==false)
                return usableChannels;

            foreach (var channel in allChannels)
            {
                if (channel.Identifier.StartsWith(Identifier))
                {
                    // Each call refreshes the link from this mux's clock generator to the data
                    // module's clock generator. That channel is hidden from the data module's own
                    // active list, so it is looked up in allChannels.
                    if (channel is M8062AClkGenChannel m8062AClkGenChannel)
                    {
                        M8041AClkGenChannel dataModuleClkGen = GetDataModuleClkGenChannel(allChannels);
                        m8062AClkGenChannel.DataModuleClkGenChannel = dataModuleClkGen;
                    }

                    usableChannels.Add(channel);
                }
            }

            return usableChannels;
        }

        private M8041AClkGenChannel GetDataModuleClkGenChannel(List<VFAgM8000Channel> allChannels)
        {
            // Built from the data module identifier that System reports for this mux; only a
            // channel with exactly this identifier is found.
            string dataModuleClkGenIdentifier =
                System.GetDataModuleForEnabledMuxIdentifier(Identifier) + ".ClkGen"; //Now we have e.g. M1.ClkGen
            // Stays null when no channel has that identifier, and the caller stores that null as
            // it is.
            M8041AClkGenChannel dataModuleClkGen = null;
            foreach (var ch in allChannels)
            {
                if (ch.Identifier == dataModuleClkGenIdentifier)
                    dataModuleClkGen = (M8041AClkGenChannel) ch;
            }

            return dataModuleClkGen;
        }

        public void EnableMux(bool enable)
        {
            M8000MuxModeE muxMode;
            if (enable)
            {
                muxMode = M8000MuxModeE.BOTH; // Single channel mode
            }
            else
            {
                muxMode = M8000MuxModeE.NONe; // Multi channel (groups)
            }

            // Returns early when the mode already matches, so groups are only deleted on a real
            // mode change.
            if (GetMuxStatus().Mode == muxMode)
            {
                return;
            }

            // The offline state is updated before the SCPI write, so a later disconnected
            // GetMuxStatus reports the new mode. All groups are deleted before the mode is
            // written.
            m_OfflineMuxState.Mode = muxMode;
            System.DeleteAllGroups();
            m_ScpiModule.MuxMode.Set(muxMode);
        }

        /// <summary>
        /// Get the status of the mux module. 
        /// </summary>
        /// <returns>Returns an instance of <see cref="M8000MuxStatus"/></returns>
        public M8000MuxStatus GetMuxStatus()
        {
            // While disconnected, the offline state is returned without any instrument query.
            if (!System.Connected)
            {
                return m_OfflineMuxState;
            }

            M8000MuxStatus muxStatus = new M8000MuxStatus
                {Mode = M8000MuxModeE.NONe, DataLocation = "", VisaResource = ""};
            // The reply is split on commas and double quotes with empty pieces dropped. A reply
            // like BOTH,"M1" yields the tokens BOTH and M1: the first token sets Mode, an optional
            // second sets the data location and an optional third sets the VISA resource.
            string[] muxStateTokens = m_ScpiModule.MuxState.Get()
                .Split(new char[] {',', '"'}, StringSplitOptions.RemoveEmptyEntries);
            // A reply with no tokens makes this index throw IndexOutOfRangeException.
            string strMode = muxStateTokens[0];
            muxStatus.Mode = VFUtilities.ParseScpiStringToEnum<M8000MuxModeE>(strMode);
            if (muxStateTokens.Length > 1)
            {
                muxStatus.DataLocation = muxStateTokens[1];
            }

            if (muxStateTokens.Length > 2)
            {
                muxStatus.VisaResource = muxStateTokens[2];
            }

            return muxStatus;
        }

        public bool IsMuxEnabled()
        {
            // Any mode other than NONe counts as enabled, not only BOTH.
            return GetMuxStatus().Mode != M8000MuxModeE.NONe;
        }

        /// <summary>
        /// Returns an empty string when the mux is off and otherwise the data location. For
        /// example, offline after EnableMux(true) it returns M1; when connected, the status is
        /// queried twice.
        /// </summary>
        public string GetCorrespondingM8041AModuleIdentifier()
        {
            if (!IsMuxEnabled())
                return "";
            return GetMuxStatus().DataLocation;
        }

        public static string OfflineOptions = "M8062A,G32,C32,0A3,0A4,0G4,0G5,UED,UA3,UA4,UG4,UG5,0G6,0S1,0S2,0S3,0S4,U14";

        public static string OfflineIdentifiers =
            "ModuleID.ClkGen,ModuleID.DataIn,ModuleID.DataOut,ModuleID.ClnClkOut,ModuleID.MuxMode,ModuleID.ElectIdleIn,ModuleID.DataIn1,ModuleID.DataIn2,ModuleID.ClkOut";
    }
}
