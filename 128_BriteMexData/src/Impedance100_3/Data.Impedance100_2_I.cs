/*
 * Holds the element types for the version-3 impedance model. AdmittancePressurePoint stores one
 * pressure with its complex admittance split into a real part G and an imaginary part B, all as
 * XML attributes. BaseTest holds probe, data-level and device attributes, and its ShouldSerialize
 * methods keep blank or zero values out of the XML.
 */
using System;
using BriteMex.Data.Impedance100_2_XPort; // noah 2 
using BriteMex.Data.Impedance100;
using NorsaVel.BinarySerializer;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Numerics;
using BriteMex.Data.Common;

namespace BriteMex.Data.Impedance100_3
{
    /// <summary>
    /// Admittance pressure point
    /// </summary>
    [DebuggerDisplay("{DebugString}")]
    public class AdmittancePressurePoint
    {
        [XmlAttribute]
        public double Pressure { get; set; }

        [XmlAttribute]
        public double G { get; set; }

        [XmlAttribute]
        public double B { get; set; }

        /// <summary>
        /// Rebuilds the complex admittance from the stored parts. After the rounding constructor it
        /// gives back the rounded values, not the original input.
        /// </summary>
        public System.Numerics.Complex GetAdmittance()
        {
            return new System.Numerics.Complex(G, B);
        }

        public AdmittancePressurePoint()
        { }

        public AdmittancePressurePoint(double pressure, System.Numerics.Complex admittance)
        {
            Pressure = pressure;
            // Each part is rounded to 6 decimals, for example 0.1234567 becomes 0.123457.
            G = Math.Round(admittance.Real, 6); B = Math.Round(admittance.Imaginary, 6);
        }

        public string DebugString { get { return string.Format("Pressure = {0}. Real = {1}. Imag = {2}", 
            Pressure, G, B); } }
    }

    /// <summary>
    /// A base class with common elements of test 
    /// </summary>
    public class BaseTest
    {
        /// <summary>
        /// Probe
        /// </summary>
        [XmlAttribute]
        public ProbeType Probe { get; set; }

        /// <summary>
        /// Data level
        /// </summary>
        [DefaultValue(0)]
        [XmlAttribute]
        public int DataLevel { get; set; }

        /// <summary>
        /// Device name
        /// </summary>
        [XmlAttribute]
        public string Device { get; set; }

        [XmlAttribute]
        public string SerialNo { get; set; }

        /// <summary>
        /// XmlSerializer calls ShouldSerialize{PropertyName}, so a null, empty or whitespace-only
        /// Device or SerialNo attribute is left out.
        /// </summary>
        public bool ShouldSerializeDevice()
        {
            return !string.IsNullOrWhiteSpace(Device);
        }
        public bool ShouldSerializeSerialNo()
        {
            return !string.IsNullOrWhiteSpace(SerialNo);
        }
        /// <summary>
        /// A DataLevel of 0 is never written. This agrees with its DefaultValue(0).
        /// </summary>
        public bool ShouldSerializeDataLevel()
        {
            return DataLevel != 0; 
        }
    }
}
