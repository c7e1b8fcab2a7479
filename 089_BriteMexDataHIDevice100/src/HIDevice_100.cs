/*
 * Two plain data classes, a remote control and a hearing device, each described twice: for
 * XmlSerializer under its own XML namespace, and for the NorsaVel binary serializer through
 * ConstantStringAttribute sizes with the ANSI character set on their strings. Their constructors
 * set every string to empty and every short to -32767, the value each short's DefaultValue also
 * names.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.HIDevice100
{
    [XmlType(Namespace = "urn:schemas-jaldera-com:rcselection100")]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:rcselection100")]
    public class RemoteControl
    {
        /// <summary>
        /// This constant repeats the literal in the XmlType and XmlRoot attributes above, so all
        /// three must be changed together or the constant will disagree with what XmlSerializer
        /// writes.
        /// </summary>
        public const string nameSpace = "urn:schemas-jaldera-com:rcselection100";

        /// <summary>
        /// Strings start empty rather than null, and BatteryType starts at -32767, so a fresh
        /// instance's XML carries no BatteryType element.
        /// </summary>
        public RemoteControl()
        {
            Reserved = string.Empty;
            SerialNo = string.Empty;
            TypeName = string.Empty;
            BatteryType = -32767;
        }

        [ConstantStringAttribute(41, CharSet.Ansi)]
        public string TypeName { get; set; }

        [ConstantStringAttribute(21, CharSet.Ansi)]
        public string SerialNo { get; set; }

        /// <summary>
        /// XmlSerializer omits the element when the value equals -32767, which the constructor
        /// assigns as the initial value.
        /// </summary>
        [DefaultValue((short)-32767)]
        public short BatteryType { get; set; }

        [ConstantStringAttribute(11, CharSet.Ansi)]
        public string Reserved { get; set; }
    }


    [XmlType(Namespace = "urn:schemas-jaldera-com:hidevice100")]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:hidevice100")]
    public class HIDevice
    {
        public const string nameSpace = "urn:schemas-jaldera-com:hidevice100";

        public HIDevice()
        {
            Reserved = string.Empty;
            SerialNo = string.Empty;
            EarMoldText = string.Empty;
            TypeName = string.Empty;
            // Each short starts at its DefaultValue, so XmlSerializer omits it unless it is
            // changed. A missing element reads back as -32767 because deserialization runs this
            // constructor first.
            DeviceCategory = -32767;
            VentType = -32767;
            EarMoldForm = -32767;
            SoundCanalType = -32767;
            BatteryType = -32767;
        }

        [ConstantStringAttribute(41, CharSet.Ansi)]
        public string TypeName { get; set; }

        [DefaultValue((short)-32767)]
        public short DeviceCategory { get; set; }

        [DefaultValue((short)-32767)]
        public short VentType { get; set; }

        [DefaultValue((short)-32767)]
        public short EarMoldForm { get; set; }

        [DefaultValue((short)-32767)]
        public short SoundCanalType { get; set; }

        [DefaultValue((short)-32767)]
        public short BatteryType { get; set; }

        [ConstantStringAttribute(61, CharSet.Ansi)]
        public string EarMoldText { get; set; }

        [ConstantStringAttribute(21, CharSet.Ansi)]
        public string SerialNo { get; set; }

        [ConstantStringAttribute(11, CharSet.Ansi)]
        public string Reserved { get; set; }
    }
}
