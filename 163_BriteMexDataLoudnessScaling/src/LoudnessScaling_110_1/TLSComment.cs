/*
 * Wraps one free-text comment and starts it empty, so IsValid, which reports whether any text is
 * present, can read Length on a new instance.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1
{
    public class TLSComment : IBaseElement
    {
        public TLSComment()
        {
            Comment = string.Empty;
        }

        [XmlAttribute]
        [ConstantString(0, CharSet.Auto)]
        public string Comment { get; set; }

        public bool IsValid()
        {
            return Comment.Length > 0;
        }
    }
}
