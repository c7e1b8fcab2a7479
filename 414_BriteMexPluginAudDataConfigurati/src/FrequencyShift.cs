/*
 * Holds the on-store frequency-shift settings. FrequencyShift groups two FrequencyShiftTestType
 * objects, TestTypeUcl and TestTypeThrMcl. Each test type carries a shift mode, a level shift and
 * three on-store frequency objects, named AC, BC and SF. Both constructors build every nested
 * object up front, so the interface getters and the FreqList pass-throughs return live objects on
 * a fresh instance. Changes to FrequencyShiftOnStore go through SetAndNotify with their own
 * notification id, while the other properties here are stored without it.
 */
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter<FrequencyShiftTestType, AudNotificationID>))]
    public class FrequencyShiftTestType : ExpandableOption<AudNotificationID>, IFrequencyShiftTestType
    {
        /// <summary>
        /// Starts with the Unspecified notification id and creates the three frequency objects. AC
        /// and SF share the OnStoreFrequenciesAcSf type, while BC uses OnStoreFrequencies. Without
        /// these objects, the FreqList pass-throughs below would throw on a new instance.
        /// </summary>
        public FrequencyShiftTestType() : base(AudNotificationID.Unspecified)
        {
            OnStoreFrequenciesSF = new OnStoreFrequenciesAcSf();
            OnStoreFrequenciesAC = new OnStoreFrequenciesAcSf();
            OnStoreFrequenciesBC = new OnStoreFrequencies();
        }

        private const FrequencyShiftOnStore FrequencyShiftDefault = FrequencyShiftOnStore.Off;
        [DefaultValue(FrequencyShiftDefault)]
        [GlobalizedProperty("FrequencyShiftOnStore", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FrequencyShiftOnStore FrequencyShiftOnStore
        {
            get { return _frequencyShift; }
            // Passes FrequencyShiftOnStore as the notification id, so listeners can tell this
            // change apart from other settings sharing the same notification path.
            set { SetAndNotify(ref _frequencyShift, value, AudNotificationID.FrequencyShiftOnStore); }
        }
        private FrequencyShiftOnStore _frequencyShift;

        private const LevelShiftOnStore LevelShiftOnStoreDefault = LevelShiftOnStore.PresentationLevel5;
        [DefaultValue(LevelShiftOnStoreDefault), TypeConverter(typeof(LevelShiftOnStoreConverter))]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("LevelShiftOnStore", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public LevelShiftOnStore LevelShiftOnStore
        {
            get { return _levelShiftOnStore; }
            // Stores the value directly, without SetAndNotify, so a change here raises no
            // notification. The field initializer below matches the DefaultValue of
            // PresentationLevel5.
            set { _levelShiftOnStore = value; }
        }
        private LevelShiftOnStore _levelShiftOnStore = LevelShiftOnStore.PresentationLevel5;

        /// <summary>
        /// Settable auto-property: assigning a new object replaces the one built in the
        /// constructor, and AcFreqList then reads from the new object. Assigning null makes
        /// AcFreqList throw when read.
        /// </summary>
        [GlobalizedProperty("OnStoreFrequenciesAC", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public OnStoreFrequenciesAcSf OnStoreFrequenciesAC
        {
            get;
            set;
        }
        [GlobalizedProperty("OnStoreFrequenciesBC", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public OnStoreFrequencies OnStoreFrequenciesBC
        {
            get;
            set;
        }
        [GlobalizedProperty("OnStoreFrequenciesSF", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public OnStoreFrequenciesAcSf OnStoreFrequenciesSF
        {
            get;
            set;
        }

        /// <summary>
        /// Excluded from XML and hidden from the property grid, so this list is persisted and
        /// edited only through OnStoreFrequenciesAC, whose FreqList it returns.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public ObjectInterfaceSortedList<int, ReadOnlyValue<bool>, IReadOnlyValue<bool>> AcFreqList
        {
            get { return OnStoreFrequenciesAC.FreqList; }
        }
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public ObjectInterfaceSortedList<int, ReadOnlyValue<bool>, IReadOnlyValue<bool>> BcFreqList
        {
            get { return OnStoreFrequenciesBC.FreqList; }
        }
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public ObjectInterfaceSortedList<int, ReadOnlyValue<bool>, IReadOnlyValue<bool>> SfFreqList
        {
            get { return OnStoreFrequenciesSF.FreqList; }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }

    [System.ComponentModel.TypeConverter(typeof(ExpandableObjectConverter<FrequencyShift, AudNotificationID>))]
    public class FrequencyShift : ExpandableOption<AudNotificationID>, IFrequencyShift
    {
        /// <summary>
        /// Creates both test-type objects, so the explicit IFrequencyShift getters return non-null
        /// objects unless a caller later assigns null to the public properties.
        /// </summary>
        public FrequencyShift() : base(AudNotificationID.Unspecified)
        {
            TestTypeUcl = new FrequencyShiftTestType();
            TestTypeThrMcl = new FrequencyShiftTestType();
        }

        [GlobalizedProperty("TestTypeThrMcl", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FrequencyShiftTestType TestTypeThrMcl
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the same object as TestTypeThrMcl, typed as the interface; it has no setter, so
        /// interface users cannot swap the object.
        /// </summary>
        IFrequencyShiftTestType IFrequencyShift.TestTypeThrMcl
        {
            get
            {
                return TestTypeThrMcl;
            }
        }

        [GlobalizedProperty("TestTypeUcl", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FrequencyShiftTestType TestTypeUcl
        {
            get;
            set;
        }

        IFrequencyShiftTestType IFrequencyShift.TestTypeUcl
        {
            get
            {
                return TestTypeUcl;
            }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }
}
