/*
 * Stores the on and off durations, in milliseconds, of a pulsed signal. Each is a short limited to
 * 150..5000 ms, is 225 ms by default and is reported with its own AudNotificationID. Out-of-range
 * values go to ThrowRangeException with the limits and a MeasurementSettings name; accepted values
 * are stored through SetAndNotify.
 */
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof (ExpandableObjectConverter<PulsedDefinition, AudNotificationID>))]
    public class PulsedDefinition : ExpandableOption<AudNotificationID>, IPulsedDefinition
    {
        public PulsedDefinition() :  base(AudNotificationID.Unspecified)
        {
        }

        /// <summary>
        /// With both defaults one on/off period lasts 225 + 225 = 450 ms. The limits allow periods
        /// from 150 + 150 = 300 ms up to 5000 + 5000 = 10000 ms.
        /// </summary>
        private const short DurationOnTimeDefault = 225;
        private const short DurationOnTimeMin = 150;
        private const short DurationOnTimeMax = 5000;
        private short _durationOnTime = DurationOnTimeDefault;
        [DefaultValue(DurationOnTimeDefault), TypeConverter(typeof (MilliSecondConverter))]
        [GlobalizedProperty("PulsedDurationOnTime", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public short DurationOnTime
        {
            get { return _durationOnTime; }
            set
            {
                // For example, 100 or 6000 fails CheckRange. Because short holds only up to 32767,
                // larger values cannot even reach this check.
                if (!CheckRange(value, DurationOnTimeMin, DurationOnTimeMax))
                {
                    ThrowRangeException(MeasurementSettings.PulsedDurationOnTime, value, DurationOnTimeMin, DurationOnTimeMax);
                }

                SetAndNotify(ref _durationOnTime, value, AudNotificationID.PulsedDurationOnTime);
            }
        }

        private const short DurationOffTimeDefault = 225;
        private const short DurationOffTimeMin = 150;
        private const short DurationOffTimeMax = 5000;
        private short _durationOffTime = DurationOffTimeDefault;
        [DefaultValue(DurationOffTimeDefault), TypeConverter(typeof (MilliSecondConverter))]
        [GlobalizedProperty("PulsedDurationOffTime", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public short DurationOffTime
        {
            get { return _durationOffTime; }
            set
            {
                // Checked on its own, without reference to the on time, so the two durations can
                // be set in either order.
                if (!CheckRange(value, DurationOffTimeMin, DurationOffTimeMax))
                {
                    ThrowRangeException(MeasurementSettings.PulsedDurationOffTime, value, DurationOffTimeMin, DurationOffTimeMax);
                }

                SetAndNotify(ref _durationOffTime, value, AudNotificationID.PulsedDurationOffTime);
            }
        }


        // ICloneable

        public override object Clone()
        {
            return Clone(this);
        }
    } // PulsedDefinition
} // Namespace
