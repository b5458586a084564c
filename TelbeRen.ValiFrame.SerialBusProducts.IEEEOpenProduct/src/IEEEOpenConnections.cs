/*
 * Turns a configuration text of name=value lines into a connection diagram.
 * IEEEOpenConnectionConfiguration writes that text with ToString and reads it back with Parse.
 * CreateConnectionSetup parses the text, names the diagram after the diagram type and version, and
 * adds the fixed connections, plus a clock connection when an external clock is used.
 */
using System;
using System.Linq;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.Instruments.IEEEOpenConnectionSetups
{
    /// <summary>
    /// What a connection diagram shows; ToString gives its text (name=value lines).
    /// </summary>
    public class IEEEOpenConnectionConfiguration
    {
        public string Version { get; set; }
        public DiagrammTypeE DiagramType { get; set; }
        public GenericSystemConfigE NoiseGeneratorType { get; set; }
        public bool HasExternalClk { get; set; }

        public override string ToString()
        {
            // Writes the four fields in the form Parse reads, so Parse(c.ToString()) gives the
            // same values back unless Version holds a newline.
            return $"Version={Version}\nDiagramType={DiagramType}\nNoiseGeneratorType={NoiseGeneratorType}\nHasExternalClk={HasExternalClk}";
        }

        public static IEEEOpenConnectionConfiguration Parse(string text)
        {
            // Each line is split at its first '=' only, so a value may itself contain '='. A line
            // without '=' makes f[1] throw, a repeated name makes ToDictionary throw, and a
            // missing name throws KeyNotFoundException below.
            var fields = text.Split('\n').Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f[1]);
            // Enum.Parse throws on a name that is not a member of the enum, and bool.Parse throws
            // on anything but true or false.
            return new IEEEOpenConnectionConfiguration
            {
                Version = fields["Version"],
                DiagramType = (DiagrammTypeE)Enum.Parse(typeof(DiagrammTypeE), fields["DiagramType"]),
                NoiseGeneratorType = (GenericSystemConfigE)Enum.Parse(typeof(GenericSystemConfigE), fields["NoiseGeneratorType"]),
                HasExternalClk = bool.Parse(fields["HasExternalClk"])
            };
        }
    }

    /// <summary>
    /// Builds the connection diagrams of the IEEEOpen setup.
    /// </summary>
    public class IEEEOpenConnections
    {
        public VFConnectionSetup CreateConnectionSetup(string configurationText)
        {
            var configuration = IEEEOpenConnectionConfiguration.Parse(configurationText);
            // For example, Version=1.0 gives the name "DirectSignalGeneratorConnection (1.0)".
            var setup = new VFConnectionSetup($"{configuration.DiagramType} ({configuration.Version})");
            setup.AddConnection("PC data connection", "RAD-Moon Ethernet");
            setup.AddConnection("RAD-Moon T1 port", "DUT");
            // The source is named after the enum member, for example "EthAPM2000 noise output".
            setup.AddConnection($"{configuration.NoiseGeneratorType} noise output", "DUT line");
            // The diagram has four connections with an external clock and three without one.
            if (configuration.HasExternalClk)
            {
                setup.AddConnection("Clock source", "RAD-Moon clock input");
            }
            return setup;
        }
    }
}
