/*
 * Stores a yes/no choice for each of 19 fixed test frequencies, from 125 Hz to 20000 Hz, and
 * GetFrequencies turns the enabled ones into an ascending array. Every setter raises the single
 * FrequencySelection notification, so a listener learns that the set changed but not which
 * frequency changed. Initialize copies all flags from another instance straight into the fields
 * and bypasses SetAndNotify, so a bulk copy raises no notifications of its own. With factory
 * settings seven frequencies are on: 250, 500, 750, 1000, 2000, 4000 and 8000 Hz.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof(ExpandableObjectConverter<BekesyFreqSelections, AudNotificationID>))]
    public class BekesyFreqSelections : ExpandableOption<AudNotificationID>, IBekesyFreqSelections
    {
        #region Bekesy125
        /// <summary>
        /// Off by default, so with factory settings GetFrequencies starts at 250 Hz rather than 125
        /// Hz.
        /// </summary>
        private const bool Bekesy125Default = false;
        /// <summary>
        /// Initialized from the same constant the DefaultValue attribute names, so the declared
        /// default and the real starting value cannot drift apart. Every frequency region below
        /// repeats this constant-plus-field pattern, and a new frequency needs the same pair.
        /// </summary>
        private bool bekesy125 = BekesyFreqSelections.Bekesy125Default;
        [DefaultValue(Bekesy125Default)]
        [GlobalizedProperty("Frequency125", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy125
        {
            get { return bekesy125; }
            // Raises FrequencySelection, the one ID shared by all nineteen setters, not an ID for
            // each frequency. A listener that needs the new set must call GetFrequencies again.
            set { SetAndNotify(ref bekesy125, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy250
        /// <summary>
        /// On by default, which makes 250 Hz the lowest entry in the default frequency list.
        /// </summary>
        private const bool Bekesy250Default = true;
        private bool bekesy250 = BekesyFreqSelections.Bekesy250Default;
        [DefaultValue(Bekesy250Default)]
        [GlobalizedProperty("Frequency250", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy250
        {
            get { return bekesy250; }
            set { SetAndNotify(ref bekesy250, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy500
        private const bool Bekesy500Default = true;
        private bool bekesy500 = BekesyFreqSelections.Bekesy500Default;
        [DefaultValue(Bekesy500Default)]
        [GlobalizedProperty("Frequency500", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy500
        {
            get { return bekesy500; }
            set { SetAndNotify(ref bekesy500, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy750
        /// <summary>
        /// On by default together with 500 and 1000 Hz, so the default list has no gap between 500
        /// and 1000 Hz.
        /// </summary>
        private const bool Bekesy750Default = true;
        private bool bekesy750 = BekesyFreqSelections.Bekesy750Default;
        [DefaultValue(Bekesy750Default)]
        [GlobalizedProperty("Frequency750", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy750
        {
            get { return bekesy750; }
            set { SetAndNotify(ref bekesy750, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy1000
        private const bool Bekesy1000Default = true;
        private bool bekesy1000 = BekesyFreqSelections.Bekesy1000Default;
        [DefaultValue(Bekesy1000Default)]
        [GlobalizedProperty("Frequency1000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy1000
        {
            get { return bekesy1000; }
            set { SetAndNotify(ref bekesy1000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy1500
        /// <summary>
        /// Off by default, so the default list steps straight from 1000 to 2000 Hz.
        /// </summary>
        private const bool Bekesy1500Default = false;
        private bool bekesy1500 = BekesyFreqSelections.Bekesy1500Default;
        [DefaultValue(Bekesy1500Default)]
        [GlobalizedProperty("Frequency1500", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy1500
        {
            get { return bekesy1500; }
            set { SetAndNotify(ref bekesy1500, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy2000
        private const bool Bekesy2000Default = true;
        private bool bekesy2000 = BekesyFreqSelections.Bekesy2000Default;
        [DefaultValue(Bekesy2000Default)]
        [GlobalizedProperty("Frequency2000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy2000
        {
            get { return bekesy2000; }
            set { SetAndNotify(ref bekesy2000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy3000
        /// <summary>
        /// Off by default, so the default list goes from 2000 directly to 4000 Hz.
        /// </summary>
        private const bool Bekesy3000Default = false;
        private bool bekesy3000 = BekesyFreqSelections.Bekesy3000Default;
        [DefaultValue(Bekesy3000Default)]
        [GlobalizedProperty("Frequency3000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy3000
        {
            get { return bekesy3000; }
            set { SetAndNotify(ref bekesy3000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy4000
        private const bool Bekesy4000Default = true;
        private bool bekesy4000 = BekesyFreqSelections.Bekesy4000Default;
        [DefaultValue(Bekesy4000Default)]
        [GlobalizedProperty("Frequency4000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy4000
        {
            get { return bekesy4000; }
            set { SetAndNotify(ref bekesy4000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy6000
        /// <summary>
        /// Off by default, so the default list goes from 4000 directly to 8000 Hz.
        /// </summary>
        private const bool Bekesy6000Default = false;
        private bool bekesy6000 = BekesyFreqSelections.Bekesy6000Default;
        [DefaultValue(Bekesy6000Default)]
        [GlobalizedProperty("Frequency6000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy6000
        {
            get { return bekesy6000; }
            set { SetAndNotify(ref bekesy6000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy8000
        /// <summary>
        /// On by default. 8000 Hz is the highest default frequency, because every flag above it
        /// starts off.
        /// </summary>
        private const bool Bekesy8000Default = true;
        private bool bekesy8000 = BekesyFreqSelections.Bekesy8000Default;
        [DefaultValue(Bekesy8000Default)]
        [GlobalizedProperty("Frequency8000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy8000
        {
            get { return bekesy8000; }
            set { SetAndNotify(ref bekesy8000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy9000
        /// <summary>
        /// From 9000 Hz up to 20000 Hz every flag starts off, so these frequencies appear in
        /// GetFrequencies only after they are switched on.
        /// </summary>
        private const bool Bekesy9000Default = false;
        private bool bekesy9000 = BekesyFreqSelections.Bekesy9000Default;
        [DefaultValue(Bekesy9000Default)]
        [GlobalizedProperty("Frequency9000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy9000
        {
            get { return bekesy9000; }
            set { SetAndNotify(ref bekesy9000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy10000
        private const bool Bekesy10000Default = false;
        private bool bekesy10000 = BekesyFreqSelections.Bekesy10000Default;
        [DefaultValue(Bekesy10000Default)]
        [GlobalizedProperty("Frequency10000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy10000
        {
            get { return bekesy10000; }
            set { SetAndNotify(ref bekesy10000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy11200
        private const bool Bekesy11200Default = false;
        /// <summary>
        /// 11200 is one of the listed frequencies; the flag maps exactly to the value 11200 that
        /// GetFrequencies emits.
        /// </summary>
        private bool bekesy11200 = BekesyFreqSelections.Bekesy11200Default;
        [DefaultValue(Bekesy11200Default)]
        [GlobalizedProperty("Frequency11200", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy11200
        {
            get { return bekesy11200; }
            set { SetAndNotify(ref bekesy11200, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy12500
        private const bool Bekesy12500Default = false;
        private bool bekesy12500 = BekesyFreqSelections.Bekesy12500Default;
        [DefaultValue(Bekesy12500Default)]
        [GlobalizedProperty("Frequency12500", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy12500
        {
            get { return bekesy12500; }
            set { SetAndNotify(ref bekesy12500, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy14000
        private const bool Bekesy14000Default = false;
        private bool bekesy14000 = BekesyFreqSelections.Bekesy14000Default;
        [DefaultValue(Bekesy14000Default)]
        [GlobalizedProperty("Frequency14000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy14000
        {
            get { return bekesy14000; }
            set { SetAndNotify(ref bekesy14000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy16000
        private const bool Bekesy16000Default = false;
        private bool bekesy16000 = BekesyFreqSelections.Bekesy16000Default;
        [DefaultValue(Bekesy16000Default)]
        [GlobalizedProperty("Frequency16000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy16000
        {
            get { return bekesy16000; }
            set { SetAndNotify(ref bekesy16000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy18000
        private const bool Bekesy18000Default = false;
        private bool bekesy18000 = BekesyFreqSelections.Bekesy18000Default;
        [DefaultValue(Bekesy18000Default)]
        [GlobalizedProperty("Frequency18000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy18000
        {
            get { return bekesy18000; }
            set { SetAndNotify(ref bekesy18000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        #region Bekesy20000
        private const bool Bekesy20000Default = false;
        private bool bekesy20000 = BekesyFreqSelections.Bekesy20000Default;
        [DefaultValue(Bekesy20000Default)]
        [GlobalizedProperty("Frequency20000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool Bekesy20000
        {
            get { return bekesy20000; }
            set { SetAndNotify(ref bekesy20000, value, AudNotificationID.FrequencySelection); }
        }
        #endregion
    
        /// <summary>
        /// The base is given AudNotificationID.None. Changes are reported by the individual setters
        /// with FrequencySelection instead.
        /// </summary>
        public BekesyFreqSelections()
            : base(AudNotificationID.None)
        {
        }

        /// <summary>
        /// Copies all nineteen flags from another instance. It writes the fields, not the
        /// properties, so no FrequencySelection notification fires during the copy, even when flags
        /// actually change.
        /// </summary>
        public override void Initialize(object initialObject)
        {
            // The cast throws InvalidCastException when initialObject is of another type. A null
            // argument passes the cast but fails with NullReferenceException on the first read
            // below.
            BekesyFreqSelections other = (BekesyFreqSelections)initialObject;
            // Each read goes through the other instance's getter, which only returns its field, so
            // this is a plain field-by-field copy. The list must stay in step with the regions
            // above, or an added frequency would silently keep its old value on copy.
            bekesy125 = other.Bekesy125;
            bekesy250 = other.Bekesy250;
            bekesy500 = other.Bekesy500;
            bekesy750 = other.Bekesy750;
            bekesy1000 = other.Bekesy1000;
            bekesy1500 = other.Bekesy1500;
            bekesy2000 = other.Bekesy2000;
            bekesy3000 = other.Bekesy3000;
            bekesy4000 = other.Bekesy4000;
            bekesy6000 = other.Bekesy6000;
            bekesy8000 = other.Bekesy8000;
            bekesy9000 = other.Bekesy9000;
            bekesy10000 = other.Bekesy10000;
            bekesy11200 = other.Bekesy11200;
            bekesy12500 = other.Bekesy12500;
            bekesy14000 = other.Bekesy14000;
            bekesy16000 = other.Bekesy16000;
            bekesy18000 = other.Bekesy18000;
            bekesy20000 = other.Bekesy20000;
        }

        /// <summary>
        /// Builds the list of enabled frequencies in Hz. The checks run from lowest to highest, so
        /// the result is ascending and holds each frequency at most once. With nothing selected it
        /// returns an empty array, not null. With factory defaults the result is [250, 500, 750,
        /// 1000, 2000, 4000, 8000].
        /// </summary>
        public int[] GetFrequencies()
        {
            // The list grows as enabled flags are found. ToArray at the end hands the caller its
            // own array, so changing that array does not change these settings.
            List<int> freqList = new List<int>();
            // Example: starting from the defaults, enabling 125 and disabling 750 yields [125,
            // 250, 500, 1000, 2000, 4000, 8000]. The order comes from the order of these checks,
            // not from the order in which the flags were set.
            if (Bekesy125)
                freqList.Add(125);
            if (Bekesy250)
                freqList.Add(250);
            if (Bekesy500)
                freqList.Add(500);
            if (Bekesy750)
                freqList.Add(750);
            if (Bekesy1000)
                freqList.Add(1000);
            if (Bekesy1500)
                freqList.Add(1500);
            if (Bekesy2000)
                freqList.Add(2000);
            if (Bekesy3000)
                freqList.Add(3000);
            if (Bekesy4000)
                freqList.Add(4000);
            if (Bekesy6000)
                freqList.Add(6000);
            if (Bekesy8000)
                freqList.Add(8000);
            if (Bekesy9000)
                freqList.Add(9000);
            if (Bekesy10000)
                freqList.Add(10000);
            if (Bekesy11200)
                freqList.Add(11200);
            if (Bekesy12500)
                freqList.Add(12500);
            if (Bekesy14000)
                freqList.Add(14000);
            if (Bekesy16000)
                freqList.Add(16000);
            if (Bekesy18000)
                freqList.Add(18000);
            if (Bekesy20000)
                freqList.Add(20000);

            // The array length equals the number of enabled flags, from 0 to 19.
            return freqList.ToArray();
        }
        /// <summary>
        /// Delegates to the base class's generic Clone, typed for this class.
        /// </summary>
        public override object Clone()
        {
            return Clone<BekesyFreqSelections>(this);
        }
    }
}
