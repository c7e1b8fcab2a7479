/*
 * Adds a kept-or-excluded flag to a level and loudness point, so the XML form can hold both kinds
 * of point in one list.
 */
using BriteMex.Data.Common;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML
{
    public class TLSPointExt : LoudnessScaling_100.TLSPoint, ICloneable
    {
        private bool excluded;

        /// <summary>
        /// Left out of the XML while false.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool Excluded
        {
            get { return excluded; }
            set { excluded = value; }
        }

        /// <summary>
        /// Hides the base Clone; through a TLSPoint reference, the base copy runs and the flag is
        /// lost.
        /// </summary>
        public new object Clone()
        {
            TLSPointExt point = new TLSPointExt();

            point.Level = Level;
            point.Loudness = Loudness;
            point.Excluded = Excluded;
         
            return point;
        }
    }
}
