/*
 * Stores the warble settings of a tone: a rate in hertz, 1..20 with a default of 5, and a depth in
 * percent, 1..25 with a default of 5. Each setter checks its own range, hands out-of-range values
 * to ThrowRangeException with the limits, and stores accepted values through SetAndNotify with its
 * own AudNotificationID. The rate and depth limits are independent of each other.
 */
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof (ExpandableObjectConverter<WarbleDefinition, AudNotificationID>))]
    public class WarbleDefinition : ExpandableOption<AudNotificationID>, IWarbleDefinition
    {
        private const int WarbleRateDefault = 5;
        private const int WarbleRateMin = 1;
        private const int WarbleRateMax = 20;

        /// <summary>
        /// Fields start at the values named in the DefaultValue attributes, so a new instance
        /// matches them without any writes.
        /// </summary>
        private int warbleRate = WarbleRateDefault;

        private const int WarbleDepthDefault = 5;
        private const int WarbleDepthMin = 1;
        private const int WarbleDepthMax = 25;
        private int warbleDepth = WarbleDepthDefault;

        public WarbleDefinition()
            :  base(AudNotificationID.Unspecified)
        {
        }


        [DefaultValue(WarbleRateDefault), TypeConverter(typeof (HertzConverter))]
        [GlobalizedProperty("WarbleRate", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public int WarbleRate
        {
            get { return warbleRate; }
            set
            {
                // For example, 0 or 25 fails CheckRange. The limits come from constants, not from
                // the current depth.
                if (!CheckRange(value, WarbleRateMin, WarbleRateMax))
                {
                    ThrowRangeException(MeasurementSettings.WarbleRate, value, WarbleRateMin, WarbleRateMax);
                }

                SetAndNotify(ref warbleRate, value, AudNotificationID.WarbleRate);
            }
        }

        [DefaultValue(WarbleDepthDefault), TypeConverter(typeof (PercentConverter))]
        [GlobalizedProperty("WarbleDepth", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public int WarbleDepth
        {
            get { return warbleDepth; }
            set
            {
                // Shown as a percentage through PercentConverter. For example, 30 fails the check
                // and 10 passes.
                if (!CheckRange(value, WarbleDepthMin, WarbleDepthMax))
                {
                    ThrowRangeException(MeasurementSettings.WarbleDepth, value, WarbleDepthMin, WarbleDepthMax);
                }

                SetAndNotify(ref warbleDepth, value, AudNotificationID.WarbleDepth);
            }
        }


        // ICloneable

        public override object Clone()
        {
            return Clone(this);
        }
    } // WarbleDefinition
} // namespace
