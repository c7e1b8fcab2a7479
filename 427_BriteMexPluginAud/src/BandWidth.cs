/*
 * Pairs an integer frequency with a percentage; XmlSerializer writes both fields as attributes of
 * the element.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    public struct BandWidth
    {
        [XmlAttribute]
        public Int32 Frequency;
        [XmlAttribute]
        public double Percent;

        public BandWidth(int frequency, double percent)
        {
            Frequency = frequency;
            Percent = percent;
        }
    }
}
