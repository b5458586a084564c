/*
 * Loads the plug-in assembly named by the first argument and creates its driver through the
 * plug-in's VFInstanceCreator factory, then prints the driver's name and model. When a second
 * argument is given, it connects to that address, prints again and disconnects. Without arguments
 * it returns 2; it returns 0 after a run, and load, cast or connect failures escape as exceptions.
 */
using System;
using System.Reflection;
using TelbeRen.ValiFrame.Base;

namespace PluginHost
{
    /// <summary>
    /// Starts a plug-in as the host application does: PluginHost.exe &lt;plug-in dll&gt; [address]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: PluginHost.exe <plug-in dll> [address]");
                return 2;
            }

            Assembly plugin = Assembly.LoadFrom(args[0]);
            // Passing true makes GetType throw when the factory type is absent. The casts throw
            // when the type is no VFComponent or its product is no VFVisaInstrument.
            var creator = (VFComponent)Activator.CreateInstance(plugin.GetType("TelbeRen.ValiFrame.Instruments.VFInstanceCreator", true));
            var driver = (VFVisaInstrument)creator.CreateInstance();
            Console.WriteLine($"Created {driver.GetType().Name}: {driver.Name}, model {driver.Model}");

            if (args.Length > 1)
            {
                // Waits up to 10 seconds, queries the identity and does not reset the instrument.
                driver.Connect(args[1], TimeSpan.FromSeconds(10), true, false);
                Console.WriteLine($"Connected to {args[1]}: {driver.Name}, model {driver.Model}");
                driver.Disconnect();
            }
            return 0;
        }
    }
}
