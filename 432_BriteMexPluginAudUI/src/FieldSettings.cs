/*
 * Immutable triple of ear, speech measurement type and index, passed as event data. It is compared
 * by value through Equals and the == and != operators, and the copy constructor duplicates all
 * three fields.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Used in First and Held forms for Speech
    /// </summary>
    public class FieldSettings : EventArgs
    {
        public readonly SpeechMeasurementType MeasurementType;
        public readonly int Index;
        public readonly EarStates Ear;

        public FieldSettings(EarStates ear, SpeechMeasurementType measurementType, int index)
        {
            Ear = ear;
            MeasurementType = measurementType;
            Index = index;
        }

        public FieldSettings(FieldSettings fs)
        {
            Ear = fs.Ear;
            MeasurementType = fs.MeasurementType;
            Index = fs.Index;
        }

        /// <summary>
        /// An object of a different runtime type, including a subclass, is never equal. When the
        /// types match, the result comes from the == operator.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            // If parameter is null return false.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            FieldSettings p = (FieldSettings)obj;
            return (this == p);
        }

        public static bool operator ==(FieldSettings x, FieldSettings y)
        {
            // Also covers the case where both arguments are null.
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            // If one is null, but not both, return false.
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }
            // The casts to object above avoid calling this operator recursively. Equality needs
            // all three fields to match.
            return ((x.Ear == y.Ear) &&
                (x.Index == y.Index) &&
                (x.MeasurementType == y.MeasurementType));
        }

        public static bool operator !=(FieldSettings x, FieldSettings y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
