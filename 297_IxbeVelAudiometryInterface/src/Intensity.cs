using System.Collections.Generic;
using System.Runtime.Serialization;

using NorsaVel.Utilities;

namespace IxbeVel.Audiometry.Interface
{
    /// <summary>
    /// Immutable sound level; equality compares both Level and Unit, so 40 HL and 40 SPL differ.
    /// </summary>
    [DataContract]
    public class Intensity : EquatableObject<Intensity>
    {
        [DataContract]
        public enum IntensityUnit
        {
            [EnumMember]
            HL,
            [EnumMember]
            SPL,

            DecibelHL = HL,
            DecibelSpl = SPL
        }

        [DataMember]
        public double Level { get; private set; }

        [DataMember]
        public IntensityUnit Unit { get; private set; }

        public static Intensity InHL(double level)
        {
            return new Intensity(level, IntensityUnit.HL);
        }

        public static Intensity InSPL(double level)
        {
            return new Intensity(level, IntensityUnit.SPL);
        }

        /// <summary>
        /// Parameterless form means "no level": Level is NaN with unit HL.
        /// </summary>
        public Intensity()
        {
            Level = double.NaN;
            Unit = IntensityUnit.HL;
        }

        public Intensity(double level, IntensityUnit unit)
        {
            Level = level;
            Unit = unit;
        }

        /// <summary>
        /// Level is compared through object equality, where NaN equals NaN, so two empty
        /// intensities count as equal.
        /// </summary>
        protected override IEnumerable<object> Reflect()
        {
            return new List<object> { Level, Unit };
        }

        protected override bool Immutable => true;
    }
}
