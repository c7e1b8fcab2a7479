/*
 * Holds the ETFP device settings as a mutable value object. CreateFrom fills one by copying the
 * ear from the general measurement settings and the sweep speed, sweep direction and both
 * pressures from the ETFP settings. Equality and hashing use all five properties, so instances
 * with equal values compare equal and hash alike. TypedClone returns a separate shallow copy, so
 * setting a property on the copy leaves the source unchanged.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface.ETFP;

namespace IxbeVel.Immittance.TestModel.ETFP
{
    public class ETFPDeviceSettings : IETFPDeviceSettings, IDeviceSettings
    {
        public Ear Ear { get; set; }

        public SweepDirection SweepDirection { get; set; }

        public int SweepSpeed { get; set; }

        public double PositivePressure { get; set; }

        public double NegativePressure { get; set; }

        public static IETFPDeviceSettings CreateFrom(IETFPMeasurementSettings etfpMs, IGeneralMeasurementSettings genMs)
        {
            return new ETFPDeviceSettings
            {
                Ear = genMs.Ear,
                SweepSpeed = etfpMs.SweepSpeed,
                SweepDirection = etfpMs.SweepDirection,
                PositivePressure = etfpMs.PositivePressure,
                NegativePressure = etfpMs.NegativePressure,
            };
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so an instance of a derived type never equals
            // this one, even when every property matches.
            if (obj.GetType() != typeof(ETFPDeviceSettings))
            {
                return false;
            }

            return Equals((ETFPDeviceSettings)obj);
        }

        public bool Equals(ETFPDeviceSettings other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals boxes each value and calls its own Equals, so two NaN
            // pressures count as equal here.
            return Equals(other.Ear, Ear) &&
                   Equals(other.SweepSpeed, SweepSpeed) &&
                   Equals(other.SweepDirection, SweepDirection) &&
                   Equals(other.PositivePressure, PositivePressure) &&
                   Equals(other.NegativePressure, NegativePressure);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-and-xor wrap on overflow instead of throwing, and the
            // odd multiplier 397 spreads each property's bits before the next one is mixed in.
            unchecked
            {
                var result = Ear.GetHashCode();
                result = (result * 397) ^ SweepSpeed.GetHashCode();
                result = (result * 397) ^ SweepDirection.GetHashCode();
                result = (result * 397) ^ PositivePressure.GetHashCode();
                result = (result * 397) ^ NegativePressure.GetHashCode();

                return result;
            }
        }

        public IETFPDeviceSettings TypedClone()
        {
            // Every property is a plain value, so the memberwise copy is enough for a separate
            // copy.
            return (IETFPDeviceSettings)this.MemberwiseClone();
        }
    }
}
