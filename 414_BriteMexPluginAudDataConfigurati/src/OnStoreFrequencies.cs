/*
 * Keeps an on/off choice for each test frequency in Hz in FreqList, a list keyed by frequency, and
 * exposes each entry as its own bool property so that display and XML serialization can handle
 * each frequency separately. Every property getter and setter goes through Get and Set, which read
 * and write that one list. Set stores a value and calls Notify only when the value differs.
 * Initialize copies another instance's entries by key, and Clone hands the concrete type to a
 * generic helper. OnStoreFrequenciesAcSf adds nine more frequencies, from 125 to 20000, to the
 * same list after the base constructor has filled it.
 */
using BriteMex.Utility;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof(ExpandableObjectConverter<OnStoreFrequencies, AudNotificationID>))]
    public class OnStoreFrequencies : ExpandableOption<AudNotificationID>
    {
        /// <summary>
        /// XmlIgnore and Browsable(false) hide the list itself, so the per-frequency bool
        /// properties below are its only outward view. The list stays the single store that all of
        /// them read and write.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public ObjectInterfaceSortedList<int, ReadOnlyValue<bool>, IReadOnlyValue<bool>> FreqList { get; set; }
        /// <summary>
        /// The base class receives AudNotificationID.OnOutputDeviceChanged as its identifier.
        /// </summary>
        public OnStoreFrequencies() : base(AudNotificationID.OnOutputDeviceChanged)
        {
            // Adds the ten base entries, all set to true to match the default constants. A derived
            // constructor runs after this one and adds its own keys to the same list.
            FreqList = new ObjectInterfaceSortedList<int, ReadOnlyValue<bool>, IReadOnlyValue<bool>>();
            FreqList.Add(250, true);
            FreqList.Add(500, true);
            FreqList.Add(750, true);
            FreqList.Add(1000, true);
            FreqList.Add(1500, true);
            FreqList.Add(2000, true);
            FreqList.Add(3000, true);
            FreqList.Add(4000, true);
            FreqList.Add(6000, true);
            FreqList.Add(8000, true);
        }

        #region Base Overloads
        /// <summary>
        /// Overwrites entries key by key from initialObject's list. It writes through the indexer
        /// rather than Set, so Notify is not called for each entry. Keys found only in this list
        /// keep their current values. The cast throws InvalidCastException when initialObject is
        /// not an OnStoreFrequencies, and a null argument fails at the FreqList access.
        /// </summary>
        public override void Initialize(Object initialObject)
        {
            foreach(var item in ((OnStoreFrequencies)initialObject).FreqList)
            {
                FreqList[item.Key] = item.Value;
            }
        }
        #endregion

        #region Logic Interface
        /// <summary>
        /// The TryGetValue result is not checked, so for a frequency that is not in the list, value
        /// keeps the default ReadOnlyValue&lt;bool&gt;. The returned bool is then whatever that
        /// default converts to.
        /// </summary>
        protected bool Get(int frequency)
        {
            ReadOnlyValue<bool> value;
            FreqList.TryGetValue(frequency, out value);
            return value;
        }
        /// <summary>
        /// Writes only when the stored value differs from selected. For example, setting
        /// Frequency250 = true right after construction finds true already stored, so it writes
        /// nothing and calls no Notify. A frequency missing from the list is compared against the
        /// default ReadOnlyValue&lt;bool&gt;.
        /// </summary>
        protected void Set(int frequency, bool selected)
        {
            ReadOnlyValue<bool> readOnlyValue;
            FreqList.TryGetValue(frequency, out readOnlyValue);
                if (readOnlyValue != selected)
                {
                    FreqList[frequency] = selected;
                    Notify();
                }
        }
        #endregion
        #region variable bool default values
        /// <summary>
        /// These constants feed the DefaultValue attributes below. XmlSerializer leaves out a
        /// property whose value equals its DefaultValue, so each constant must equal the value the
        /// constructor adds. Otherwise, an omitted value would reload as the constructor's value
        /// instead.
        /// </summary>
        private const bool default250 = true;
        private const bool default500 = true;
        private const bool default750 = true;
        private const bool default1000 = true;
        private const bool default1500 = true;
        private const bool default2000 = true;
        private const bool default3000 = true;
        private const bool default4000 = true;
        private const bool default6000 = true;
        private const bool default8000 = true;
        #endregion

        #region Public Interface
        /// <summary>
        /// Each FrequencyNNN property reads and writes the FreqList entry with key NNN. Adding a
        /// frequency means adding a constructor entry, a default constant and a property in this
        /// pattern.
        /// </summary>
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default250)]
        [GlobalizedProperty("Frequency250", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency250
        {
            get
            { return Get(250); }
            set
            { Set(250, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default500)]
        [GlobalizedProperty("Frequency500", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency500
        {
            get
            { return Get(500); }
            set
            { Set(500, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default750)]
        [GlobalizedProperty("Frequency750", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency750
        {
            get
            { return Get(750); }
            set
            { Set(750, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default1000)]
        [GlobalizedProperty("Frequency1000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency1000
        {
            get
            { return Get(1000); }
            set
            { Set(1000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default1500)]
        [GlobalizedProperty("Frequency1500", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency1500
        {
            get
            { return Get(1500); }
            set
            { Set(1500, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default2000)]
        [GlobalizedProperty("Frequency2000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency2000
        {
            get
            { return Get(2000); }
            set
            { Set(2000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default3000)]
        [GlobalizedProperty("Frequency3000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency3000
        {
            get
            { return Get(3000); }
            set
            { Set(3000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default4000)]
        [GlobalizedProperty("Frequency4000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency4000
        {
            get
            { return Get(4000); }
            set
            { Set(4000, value); }
        }
        
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default6000)]
        [GlobalizedProperty("Frequency6000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency6000
        {
            get
            { return Get(6000); }
            set
            { Set(6000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default8000)]
        [GlobalizedProperty("Frequency8000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency8000
        {
            get
            { return Get(8000); }
            set
            { Set(8000, value); }
        }
        #endregion

        #region Base Overloads
        /// <summary>
        /// Passes OnStoreFrequencies as the type argument to the generic Clone helper. The derived
        /// class overrides this method with its own type.
        /// </summary>
        public override object Clone()
        {
            return this.Clone<OnStoreFrequencies>(this);
        }
        #endregion
    }

    /// <summary>
    /// Extends the same store to 19 entries: the base constructor runs first and adds its ten, then
    /// this constructor adds nine. All of them share the Get, Set and Initialize logic inherited
    /// from the base.
    /// </summary>
    public class OnStoreFrequenciesAcSf : OnStoreFrequencies
    {
        public OnStoreFrequenciesAcSf()
        {
            FreqList.Add(125, true);
            FreqList.Add(9000, true);
            FreqList.Add(10000, true);
            FreqList.Add(11200, true);
            FreqList.Add(12500, true);
            FreqList.Add(14000, true);
            FreqList.Add(16000, true);
            FreqList.Add(18000, true);
            FreqList.Add(20000, true);
        }
        #region variable bool default values
        /// <summary>
        /// These constants mirror the true values added in this constructor, for the same
        /// serialization reason as the base constants.
        /// </summary>
        private const bool default125 = true;
        private const bool default9000 = true;
        private const bool default10000 = true;
        private const bool default11200 = true;
        private const bool default12500 = true;
        private const bool default14000 = true;
        private const bool default16000 = true;
        private const bool default18000 = true;
        private const bool default20000 = true;
        #endregion

        #region Public Interface
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default125)]
        [GlobalizedProperty("Frequency125", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency125
        {
            get
            { return Get(125); }
            set
            { Set(125, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default9000)]
        [GlobalizedProperty("Frequency9000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency9000
        {
            get
            { return Get(9000); }
            set
            { Set(9000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default10000)]
        [GlobalizedProperty("Frequency10000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency10000
        {
            get
            { return Get(10000); }
            set
            { Set(10000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default11200)]
        [GlobalizedProperty("Frequency11200", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency11200
        {
            get
            { return Get(11200); }
            set
            { Set(11200, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default12500)]
        [GlobalizedProperty("Frequency12500", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency12500
        {
            get
            { return Get(12500); }
            set
            { Set(12500, value); }
        }
        /// <summary>
        /// From 14000 upward, the properties carry an extra PropertyVisible condition that the
        /// lower frequencies lack. The entry stays in FreqList and keeps its value whether or not
        /// the property is shown.
        /// </summary>
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default14000)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Frequency14000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency14000
        {
            get
            { return Get(14000); }
            set
            { Set(14000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default16000)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Frequency16000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency16000
        {
            get
            { return Get(16000); }
            set
            { Set(16000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default18000)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Frequency18000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency18000
        {
            get
            { return Get(18000); }
            set
            { Set(18000, value); }
        }
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(default20000)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Frequency20000", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Frequency20000
        {
            get
            { return Get(20000); }
            set
            { Set(20000, value); }
        }
        #endregion
        #region Base Overloads
        /// <summary>
        /// Overridden so the generic helper receives the derived type rather than
        /// OnStoreFrequencies.
        /// </summary>
        public override object Clone()
        {
            return this.Clone<OnStoreFrequenciesAcSf>(this);
        }
        #endregion
    }
}
