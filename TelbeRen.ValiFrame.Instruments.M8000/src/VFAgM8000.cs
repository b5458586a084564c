using System;
using System.Collections.Generic;
using System.Linq;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments
{
    /// <summary>
    /// Base of the M8000-family systems: lays out modules and channels from an option list such as
    /// "(M1-M8041A,G08,...)(M2-...)" and a channel list such as "(M1.System,M1.ClkGen,...,)",
    /// offline from fixed texts and, while connected, as the instrument reports them.
    /// </summary>
    public abstract class VFAgM8000 : VFVisaInstrument
    {
        private List<M8000Module> m_Modules = new List<M8000Module>();
        private List<VFAgM8000Channel> m_Channels = new List<VFAgM8000Channel>();

        protected VFAgM8000(string name) : base(name)
        {
        }

        /// <summary>
        /// Module classes this system drives; other modules are left out.
        /// </summary>
        protected abstract IEnumerable<Type> SupportedModuleTypes { get; }

        protected abstract string OfflineOptions { get; }

        protected abstract string OfflineIdentifiers { get; }

        public IEnumerable<M8000Module> Modules => m_Modules;

        public override void OnCreate()
        {
            base.OnCreate();
            LayOut(OfflineOptions, OfflineIdentifiers);
        }

        public override void Connect(string address, TimeSpan timeOut, bool queryIdentity, bool performReset)
        {
            base.Connect(address, timeOut, queryIdentity, performReset);
            LayOut(QueryString("*OPT?"), QueryString(":SYST:CHAN:CAT?"));
        }

        public override void Disconnect()
        {
            base.Disconnect();
            LayOut(OfflineOptions, OfflineIdentifiers);
        }

        /// <summary>
        /// Names the trigger input of the sequencer for a channel: the given trigger hardware on the
        /// channel's module, or on the data module when that module is an enabled mux.
        /// </summary>
        public virtual string GetTriggerInputSequenceChannelName(string channelIdentifier, string triggerHardwareIdentifier)
        {
            string module = channelIdentifier.Split('.')[0];
            if (IsMuxModuleEnabled(module))
                module = GetDataModuleForEnabledMuxIdentifier(module);
            return $"{module}.{triggerHardwareIdentifier}";
        }

        /// <summary>
        /// The usable channels of type T of every module.
        /// </summary>
        public List<T> GetAllChannels<T>()
        {
            return m_Modules.SelectMany(module => module.GetActiveChannels(m_Channels)).OfType<T>().ToList();
        }

        public bool IsMuxModuleEnabled()
        {
            return m_Modules.OfType<M8062AModule>().Any(mux => mux.IsMuxEnabled());
        }

        public bool IsMuxModuleEnabled(string identifier)
        {
            return m_Modules.OfType<M8062AModule>().Any(mux => mux.Identifier == identifier && mux.IsMuxEnabled());
        }

        public bool IsDataModuleForEnabledMux(string identifier)
        {
            return m_Modules.OfType<M8062AModule>().Any(mux => mux.GetCorrespondingM8041AModuleIdentifier() == identifier);
        }

        public string GetDataModuleForEnabledMuxIdentifier(string identifier)
        {
            return m_Modules.OfType<M8062AModule>().First(mux => mux.Identifier == identifier).GetCorrespondingM8041AModuleIdentifier();
        }

        public void DeleteAllGroups()
        {
            SendIfConnected(":SYST:GRO:DEL:ALL");
        }

        internal void SendIfConnected(string command)
        {
            if (Connected)
                SendCommand(command);
        }

        private void LayOut(string options, string identifiers)
        {
            ILookup<string, string> channelNames = identifiers.Trim().Trim('"', '(', ')').Split(',')
                .Select(name => name.Trim()).Where(name => name.Length > 0)
                .ToLookup(name => name.Substring(0, name.IndexOf('.')), name => name.Substring(name.IndexOf('.') + 1));
            m_Modules = new List<M8000Module>();
            m_Channels = new List<VFAgM8000Channel>();

            foreach (string moduleOptions in options.Trim().Trim('"').Split(new[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] entries = moduleOptions.Split(',').Select(entry => entry.Trim()).ToArray();
                string[] identifierAndType = entries[0].Split('-');
                var type = (M8000ModuleTypeE)Enum.Parse(typeof(M8000ModuleTypeE), identifierAndType[1]);
                M8000Module module = M8000ModuleFactory.CreateModule(type, this, identifierAndType[0],
                    entries.Skip(1).ToList(), channelNames[identifierAndType[0]].ToList());
                if (module == null || !SupportedModuleTypes.Contains(module.GetType()))
                    continue;

                module.LogModuleIdentityAndOptions();
                m_Modules.Add(module);
                m_Channels.AddRange(module.CreateChannels());
            }
        }
    }
}
