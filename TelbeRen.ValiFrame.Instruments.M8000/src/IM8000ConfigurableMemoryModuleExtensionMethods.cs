/*
 * Two extension methods for configurable-memory modules share one helper that leaves the module's
 * memory configuration at INT, which makes M819xAModule.BoundSequenceCanBeRestarted report false.
 */
namespace TelbeRen.ValiFrame.Instruments
{
    public static class IM8000ConfigurableMemoryModuleExtensionMethods
    {
        public static void EnableSinusoidalInterference(this IM8000ConfigurableMemoryModule module)
        {
            EnableInterference(module);
        }

        public static void EnableRandomInterferenceInterference(this IM8000ConfigurableMemoryModule module)
        {
            EnableInterference(module);
        }

        private static void EnableInterference(IM8000ConfigurableMemoryModule module)
        {
            // Reading first means Set is called only when the value differs.
            if(module.MemoryConfiguration.Get() != M8000MemoryConfigurationE.INT)
            {
                 module.MemoryConfiguration.Set(M8000MemoryConfigurationE.INT);
            }
        }
    }
}
