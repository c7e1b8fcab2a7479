// Stands in for the RedRat SDK's IR signal types (RedRat.IR) that the VRA drivers' signal database holds.
using System.Xml.Serialization;

namespace RedRat.IR
{
    /// <summary>
    /// An IR signal; the database names the concrete kind with xsi:type.
    /// </summary>
    [XmlInclude(typeof(ModulatedSignal))]
    [XmlInclude(typeof(RedRat3ModulatedSignal))]
    public abstract class IRPacket
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A signal sent on a carrier: the pulse lengths in ms and the order they are sent in.
    /// </summary>
    public class ModulatedSignal : IRPacket
    {
        public double ModulationFreq { get; set; }

        public double[] Lengths { get; set; }

        public byte[] SigData { get; set; }

        public int NoRepeats { get; set; }

        public double IntraSigPause { get; set; }
    }

    /// <summary>
    /// A modulated signal recorded with a RedRat3.
    /// </summary>
    public class RedRat3ModulatedSignal : ModulatedSignal
    {
    }
}
