/*
 * Holds one measured pair of a level and a loudness value, where -32767 in either field marks it
 * as unset; it can check that both are set and copy itself.
 */
using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using System.ComponentModel;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_100
{
    public class TLSPoint : IBaseElement, ICloneable
    {
        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public short Level {get; set;}

        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public short Loudness { get; set; }

        public TLSPoint()
        {
            // Starting at the DefaultValue keeps unset values out of the XML attributes.
            Level = Loudness = -32767;
        }

        public bool IsValid()
        {
            return Level != -32767 && Loudness != -32767;
        }

        public object Clone()
        {
            TLSPoint point = new TLSPoint();

            point.Level = Level;
            point.Loudness = Loudness;

            return point;
        }
    }
}
