// Stand-in for the host application's logger: writes to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace TelbeRen.ValiFrame.Logging
{
    public class VFLogger
    {
        public static VFLogger Instance { get; } = new VFLogger();

        public void Internal(string message)
        {
            Trace.WriteLine(message, "Internal");
        }

        public void Internal(Exception exception)
        {
            Trace.WriteLine(exception.ToString(), "Internal");
        }
    }
}
