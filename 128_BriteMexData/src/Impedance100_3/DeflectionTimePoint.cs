#region Using Directives

using System;
using System.Xml.Serialization;

#endregion

namespace BriteMex.Data.Impedance100_3
{
    /// <summary>
    /// Noah 4.81 "in between" structure
    /// </summary>
    public class DeflectionTimePoint
    {
        /// <summary>
        /// Construct a default (empty) point
        /// </summary>
        public DeflectionTimePoint()
        {
        }

        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="time">time</param>
        /// <param name="magnitudeDeflection">magnitude of deflection</param>
        /// <param name="phaseDeflection">phase of deflection</param>
        public DeflectionTimePoint(
          double time, double magnitudeDeflection, double phaseDeflection)
        {
            // The time is stored unrounded; the magnitude is rounded to six decimals and the phase
            // to two before storage.
            Time = time;
            Deflection = Math.Round(magnitudeDeflection, 6);
            DeflectionPhase = Math.Round(phaseDeflection, 2);
        }

        /// <summary>
        /// The time
        /// </summary>
        [XmlAttribute]
        public Double Time { get; set; }
        /// <summary>
        /// magnitude of deflection in internal values
        /// </summary>
        [XmlAttribute]
        public Double Deflection { get; set; }
        /// <summary>
        /// The phase of reflex stimulus
        /// </summary>
        [XmlAttribute]
        public Double DeflectionPhase { get; set; }
    }
}
