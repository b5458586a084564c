// Stand-in for the host application's SDK: a connection diagram, here the list of its connections.
using System.Collections.Generic;

namespace TelbeRen.ValiFrame.Base
{
    public class VFConnectionSetup
    {
        public VFConnectionSetup(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public List<string> Connections { get; } = new List<string>();

        public void AddConnection(string from, string to)
        {
            Connections.Add(from + " -> " + to);
        }
    }
}
