/*
 * Holds one sample of a pressure sweep, a pressure paired with its complex admittance, as a value
 * type. DataContract serialization can round-trip it through the private setters, while XmlIgnore
 * keeps XmlSerializer from writing either member.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace IxbeVel.Immittance.Interface
{
    [DataContract]
    public struct AdmittancePressurePoint
    {
        public AdmittancePressurePoint(double pressure, Complex admittance)
        {
            Pressure = pressure;
            Admittance = admittance;
        }

        /// <summary>
        /// Builds the Complex from its two parts and defers to the main constructor.
        /// </summary>
        public AdmittancePressurePoint(double pressure, double realPart, double imagPart)
            : this(pressure, new Complex(realPart, imagPart))
        {
        }

        [DataMember]
        [XmlIgnore]
        public double Pressure { get; private set; }

        [DataMember]
        [XmlIgnore]
        public Complex Admittance { get; private set; }

        public override string ToString()
        {
            // F0 rounds the pressure to a whole number, so -99.6 prints as -100daPa.
            return Pressure.ToString("F0") + "daPa; " + Admittance.ToString("F2") + "mmho";
        }

        [ExcludeFromCodeCoverage]
        public static string CurveToString(IEnumerable<AdmittancePressurePoint> curve)
        {
            var s = new StringBuilder();
            // Each point is wrapped in parentheses with no separator between points, and an empty
            // curve gives an empty string.
            foreach (var p in curve)
            {
                s.Append('(');
                s.Append(p.ToString());
                s.Append(')');
            }
            return s.ToString();
        }
    }
}
