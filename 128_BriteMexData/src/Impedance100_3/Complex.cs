#region Using Directives

using System;
using System.Xml.Serialization;
using SysComplex = System.Numerics.Complex;
#endregion

namespace BriteMex.Data.Impedance100_3
{
    /// <summary>
    /// Basic "complex" type (serializable).
    /// System.Numerics.Complex doesn't support xml seralization - lol!
    /// </summary>
    /// <remarks>other information is stored "outside"</remarks>
    public class Complex
    {
        /// <summary>
        /// The "real" part of the complex number
        /// </summary>
        [XmlAttribute]
        public Double Re { get; set; }

        /// <summary>
        /// The "imaginary" part of the complex number
        /// </summary>
        [XmlAttribute]
        public Double Im { get; set; }

        /// <summary>
        /// Basic constructor for de-serialization
        /// </summary>
        public Complex()
        {
            // Both parts start at zero, so a deserialized element with missing attributes reads as
            // zero rather than NaN.
            Re = 0;
            Im = 0;
        }

        /// <summary>
        /// constructor with "raw" for internal use
        /// </summary>
        /// <param name="re">real part</param>
        /// <param name="im">imaginary part</param>
        public Complex(double re, double im)
        {
            Re = re;
            Im = im;
        }

        /// <summary>
        /// Constructs a serializable complex number from a System.Numerics.Complex object
        /// </summary>
        /// <param name="value">System.Numerics.Complex value to be copied</param>
        public Complex(SysComplex value)
        {
            // The parts are copied as they are, so NaN or infinity carries through; ToTCompliance
            // checks only for NaN.
            Re = value.Real;
            Im = value.Imaginary;
        }

        /// <summary>
        /// "convert" the complex number into a System.Numerics.Complex object for internal use
        /// </summary>
        [XmlIgnore]
        public SysComplex SystemComplex => new SysComplex(Re, Im);

        /// <summary>
        /// The magnitude of the complex number
        /// </summary>
        [XmlIgnore]
        public double Magnitude => SystemComplex.Magnitude;
    }
}
