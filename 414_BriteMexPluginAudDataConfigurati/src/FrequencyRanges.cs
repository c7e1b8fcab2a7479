/*
 * Holds five frequency ranges (insert phone, phone, HF phone, bone and speaker), each a minimum
 * and maximum in hertz, and converts a range to and from text of the form "min .. max unit".
 * FrequencyRanges owns one FrequencyRangeSelection per output and subscribes to each one's
 * OptionsChanged in its constructor, passing the event args on through Notify so that listeners on
 * the container hear about a change in any range. Property setters copy values into the existing
 * instances with Initialize rather than replacing them, which keeps those subscriptions attached.
 * Each range passes bounds to SetAndNotify that place the minimum in 125..1000 Hz and the maximum
 * in 1000..20000 Hz.
 */
using System;
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof (ExpandableObjectConverter<FrequencyRanges, AudNotificationID>))]
    public class FrequencyRanges : ExpandableOption<AudNotificationID>, IFrequencyRanges
    {
        // Containment

        private FrequencyRangeSelection insertPhone = new FrequencyRangeSelection();

        private FrequencyRangeSelection phone = new FrequencyRangeSelection();

        private FrequencyRangeSelection hf_Phone = new FrequencyRangeSelection();

        private FrequencyRangeSelection bone = new FrequencyRangeSelection();

        private FrequencyRangeSelection speaker = new FrequencyRangeSelection();


        public FrequencyRanges()
            :  base(AudNotificationID.Unspecified)
        {
            // Field initializers run before the constructor body, so all five selections exist
            // when their events are hooked. One handler serves all five.
            phone.OptionsChanged += X_OptionsChanged;
            hf_Phone.OptionsChanged += X_OptionsChanged;
            insertPhone.OptionsChanged += X_OptionsChanged;
            bone.OptionsChanged += X_OptionsChanged;
            speaker.OptionsChanged += X_OptionsChanged;
        }

		/// <summary>
		/// Passes on the args the range raised, unchanged, rather than replacing them with a
		/// container-level ID.
		/// </summary>
		private void X_OptionsChanged(object sender, EventArgs e)
        {
            Notify(e);
        }


        // Freqency ranges properties


        [DefaultValue(typeof (FrequencyRangeSelection), "125 .. 20000 Hz")]
        [GlobalizedProperty("InsertPhoneFreqRange", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FrequencyRangeSelection InsertPhone
        {
            get { return insertPhone; }
            // Copies the incoming range into the owned instance through Initialize instead of
            // assigning it, so the constructor's subscription survives. The DefaultValue string
            // "125 .. 20000 Hz" is turned into a FrequencyRangeSelection by
            // FrequencyRangeConverter.ConvertFrom, and the result matches a new instance's
            // defaults.
            set { insertPhone.Initialize(value); }
        }

        /// <summary>
        /// Explicit interface member that exposes the same owned instance as IRange. Callers going
        /// through IFrequencyRanges get the live object.
        /// </summary>
        IRange IFrequencyRanges.InsertPhone { get { return insertPhone; }}


        [DefaultValue(typeof (FrequencyRangeSelection), "125 .. 20000 Hz")]
        [GlobalizedProperty("Phone", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FrequencyRangeSelection Phone
        {
            get { return phone; }
            set { phone.Initialize(value); }

        }

        IRange IFrequencyRanges.Phone { get { return phone; }}


        [DefaultValue(typeof(FrequencyRangeSelection), "125 .. 20000 Hz")]
        [GlobalizedProperty("HF_Phone", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithManual>))]
        public FrequencyRangeSelection HF_Phone
        {
            get { return hf_Phone; }
            set { hf_Phone.Initialize(value); }
        }

        IRange IFrequencyRanges.HF_Phone { get { return hf_Phone; }}


        [DefaultValue(typeof (FrequencyRangeSelection), "125 .. 20000 Hz")]
        [GlobalizedProperty("Bone", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FrequencyRangeSelection Bone
        {
            get { return bone; }
            set { bone.Initialize(value); }
        }

        IRange IFrequencyRanges.Bone { get { return bone; }}


        [DefaultValue(typeof (FrequencyRangeSelection), "125 .. 20000 Hz")]
        [GlobalizedProperty("Speaker", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FrequencyRangeSelection Speaker
        {
            get { return speaker; }
            set { speaker.Initialize(value); }
        }

        IRange IFrequencyRanges.Speaker { get { return speaker; }}


        // ICloneable

        public override object Clone()
        {
            return Clone(this);
        }
    } // FrequencyRanges

    /// <summary>
    /// One range. A new instance starts at 125 .. 20000 Hz, the widest pair the two setters' bounds
    /// allow.
    /// </summary>
    [TypeConverter(typeof (FrequencyRangeConverter<FrequencyRangeSelection>))]
    public class FrequencyRangeSelection : ExpandableOption<AudNotificationID>, IRange
    {
        public FrequencyRangeSelection()
            :  base(AudNotificationID.Unspecified)
        {
        }


        // ICloneable

        public override object Clone()
        {
            return Clone(this);
        }


        #region Min / Max limits

        /// <summary>
        /// The two windows meet at 1000 Hz: the minimum may lie in 125..1000 and the maximum in
        /// 1000..20000. A range within these bounds therefore always includes 1000 Hz.
        /// </summary>
        private const int MinFreqLowerBoundary = 125;
        private const int MinFreqUpperBoundary = 1000;
        private const int MaxFreqLowerBoundary = 1000;
        private const int MaxFrequpperBoundary = 20000;
        private const int MinValueDefault = 125;
        private const int MaxValueDefault = 20000;

        private int minValue = MinValueDefault;
        [GlobalizedProperty("MinValue", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [DefaultValue(MinValueDefault), TypeConverter(typeof (HertzConverter))]
        public int MinValue
        {
            get { return minValue; }
            set
            {
                // The upper bound is the smaller of the current maximum and 1000. With maxValue at
                // 20000 the limit is 1000, so 500 is within bounds and 1500 is not. Bounds are
                // computed from the other field at the moment of setting, so the order of setting
                // MinValue and MaxValue matters.
                SetAndNotify(ref minValue, value, MinFreqLowerBoundary, Math.Min(maxValue, MinFreqUpperBoundary), AudNotificationID.GeneralParameters);
            }
        }

        private int maxValue = MaxValueDefault;
        [GlobalizedProperty("MaxValue", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [DefaultValue(MaxValueDefault), TypeConverter(typeof (HertzConverter))]
        public int MaxValue
        {
            get { return maxValue; }
            set
            {
                // The lower bound is the larger of the current minimum and 1000. With minValue 500
                // the maximum may be 1000..20000, so 8000 is within bounds and 900 is not.
                SetAndNotify(ref maxValue, value, Math.Max(minValue, MaxFreqLowerBoundary), MaxFrequpperBoundary, AudNotificationID.GeneralParameters);
            }
        }

        #endregion
    }

    public class FrequencyRangeConverter<T> : ExpandableObjectConverter<T, AudNotificationID> where T : ExpandableOption<AudNotificationID>, IRange
    {
        /// <summary>
        /// The separator is a single space. Split keeps empty entries, so doubled spaces shift the
        /// tokens and make ConvertFrom fail.
        /// </summary>
        private static readonly char[] separators = " ".ToCharArray();

        /// <summary>
        /// Handles only a FrequencyRangeSelection going to string. It writes min, " .. ", max, a
        /// space and the StringResource.Hertz text; for example, 125 and 20000 give "125 .. 20000 "
        /// followed by that unit text. Every other case goes to the base converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof (string) && value is FrequencyRangeSelection)
            {
                var x = (FrequencyRangeSelection) value;

                return x.MinValue + " .. " + x.MaxValue + " " + StringResource.Hertz;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Parses "min .. max unit" step by step. Each check runs only while ok is still true, and
        /// any failure hands the value to the base converter. For example, "250 .. 8000 Hz" splits
        /// into 250, .., 8000 and Hz, giving min 250 and max 8000. With two spaces, "250  .. 8000"
        /// yields an empty second token and fails the ".." check.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            bool ok = true;
            if (ok)
            {
                ok = value is string;
            }

            string[] parts = null;
            if (ok)
            {
                parts = ((string) value).Split(separators);
                // At least three tokens are needed. The unit token and anything after it are never
                // read, so any unit text is accepted.
                ok = parts.Length >= 3;
            }

            int minFreq = 0;
            if (ok)
            {
                ok = int.TryParse(parts[0], out minFreq);
            }

            if (ok)
            {
                // Uses Contains, not equality, so a token such as "..." also passes.
                ok = parts[1].Contains("..");
            }

            int maxFreq = 0;
            if (ok)
            {
                ok = int.TryParse(parts[2], out maxFreq);
            }

            if (ok)
            {
                // Each call returns a new range, so a DefaultValue parsed earlier keeps its value.
                // MinValue is set first, so it is checked against the default maximum of the new
                // range.
                var range = new FrequencyRangeSelection();
                range.MinValue = minFreq;
                range.MaxValue = maxFreq;

                return range;
            }

            return base.ConvertFrom(context, culture, value);
        }
    } // FrequencyRangeConverter
} // namespace
