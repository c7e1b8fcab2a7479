/*
 * Wraps System.Numerics.Complex in a class whose real and imaginary parts are DataContract
 * members, so complex values can pass through DataContractSerializer. It also converts implicitly
 * to and from Complex.
 */
using System;
using System.Numerics;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IxbeVel.Immittance.Interface
{
    [DataContract]
    public class SerializableComplex : IEquatable<SerializableComplex>
    {
        private Complex _inner;

        public SerializableComplex()
        {
            _inner = new Complex();
        }

        public SerializableComplex(double real, double imaginary)
        {
            _inner = new Complex(real, imaginary);
        }

        [DataMember]
        [XmlIgnore]
        public double Imaginary
        {
            get { return _inner.Imaginary; } 
            // Each setter rebuilds the Complex and keeps the other part. Deserialization starts
            // from 0+0i because no constructor runs, so the two parts can be set in either order.
            private set { _inner = new Complex(_inner.Real, value); }
        }

        [DataMember]
        [XmlIgnore]
        public double Real
        {
            get { return _inner.Real; }
            private set { _inner = new Complex(value, _inner.Imaginary); }
        }

        public double Magnitude => _inner.Magnitude;

        /// <summary>
        /// Angle in radians, as Complex.Phase returns it.
        /// </summary>
        public double Phase => _inner.Phase;

        public bool Equals(SerializableComplex other)
        {
            // other must not be null; reading other._inner on null throws NullReferenceException.
            return _inner.Equals(other._inner);
        }

        public static implicit operator Complex(SerializableComplex serializableValue)
        {
            return serializableValue._inner;
        }

        public static implicit operator SerializableComplex(Complex complexValue)
        {
            return new SerializableComplex(complexValue.Real, complexValue.Imaginary);
        }

        public string ToString(string format)
        {
            return _inner.ToString(format);
        }
    }
}
