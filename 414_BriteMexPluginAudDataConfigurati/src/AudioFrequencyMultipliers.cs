/*
 * Keeps one integer weight from 0 to 2 for each of thirteen tone frequencies, from 125 to 16000,
 * and turns those weights into TToneAvg flag sets. All weights live in a single list keyed by the
 * integer value of TToneAvgFrequencies. Every MultiplierNNN property reads it through Get and
 * writes it through Set, and Set checks the range and notifies only when the value really changes.
 * ToneAverageCalculationValues1 and 2 build their flags from the current list on each read, so
 * they follow every change. The BC subclass hides three frequencies from the property grid and the
 * XmlSerializer, but their weights still count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// XmlInclude lets the XmlSerializer write and read AC and BC instances wherever this base type
    /// is declared.
    /// </summary>
    [XmlInclude(typeof(PtaFrequencyMultipliersAC)), XmlInclude(typeof(PtaFrequencyMultipliersBC))]
    [TypeConverter(typeof(ExpandableObjectConverter<PtaFrequencyMultipliers, GeneralViewOptionsNotificationID>))]
    public class PtaFrequencyMultipliers : ExpandableOption<GeneralViewOptionsNotificationID>, IPtaFrequencyMultipliers
    {
        /// <summary>
        /// Seeds every frequency with its default weight. Only 500, 1000 and 2000 start at 1, so a
        /// new object reports those three flags in ToneAverageCalculationValues1 and no flags in
        /// ToneAverageCalculationValues2. The literal keys must equal the TToneAvgFrequencies
        /// values that the properties cast to int, or the properties would not find these seeds.
        /// </summary>
        public PtaFrequencyMultipliers()
            : base(GeneralViewOptionsNotificationID.None)
        {
            _currentMultiplier[125] = (ReadOnlyValue<int>)Default125;
            _currentMultiplier[250] = (ReadOnlyValue<int>)Default250;
            _currentMultiplier[500] = (ReadOnlyValue<int>)Default500;
            _currentMultiplier[750] = (ReadOnlyValue<int>)Default750;
            _currentMultiplier[1000] = (ReadOnlyValue<int>)Default1000;
            _currentMultiplier[1500] = (ReadOnlyValue<int>)Default1500;
            _currentMultiplier[2000] = (ReadOnlyValue<int>)Default2000;
            _currentMultiplier[3000] = (ReadOnlyValue<int>)Default3000;
            _currentMultiplier[4000] = (ReadOnlyValue<int>)Default4000;
            _currentMultiplier[6000] = (ReadOnlyValue<int>)Default6000;
            _currentMultiplier[8000] = (ReadOnlyValue<int>)Default8000;
            _currentMultiplier[12500] = (ReadOnlyValue<int>)Default12500;
            _currentMultiplier[16000] = (ReadOnlyValue<int>)Default16000;
        }
        /// <summary>
        /// Replaces this object's weights with the other object's entries rather than merging them,
        /// and raises no Notify. An argument of another type throws InvalidCastException at the
        /// cast. A null argument passes the cast and then throws ArgumentNullException.
        /// </summary>
        public override void Initialize(object initialObject)
        {
            var options = (PtaFrequencyMultipliers)initialObject;
            if (options == null)
            {
               throw new ArgumentNullException("initialObject");
            }
            _currentMultiplier.Clear();
            foreach (var kvp in options._currentMultiplier)
            {
                _currentMultiplier.Add(kvp.Key, kvp.Value);
            }
        }
        /// <summary>
        /// Every weight must stay within 0..2. Only Set enforces this, so Initialize and writes
        /// through List are not checked.
        /// </summary>
        private const int MinValue = 0;
        private const int MaxValue = 2;

    
        private const int Default125 = 0;
        private const int Default250 = 0;
        private const int Default500 = 1;
        private const int Default750 = 0;
        private const int Default1000 = 1;
        private const int Default1500 = 0;
        private const int Default2000 = 1;
        private const int Default3000 = 0;
        private const int Default4000 = 0;
        private const int Default6000 = 0;
        private const int Default8000 = 0;
        private const int Default12500 = 0;
        private const int Default16000 = 0;

        /// <summary>
        /// Returns the live list, not a copy. Edits made through it skip the range check and the
        /// notification that Set performs.
        /// </summary>
        internal IDictionary<int, IReadOnlyValue<int>> List
        {
            get
            {
                return _currentMultiplier;
            }
        }

        /// <summary>
        /// A frequency with no entry is not an error here. TryGetValue leaves value at its default,
        /// and the conversion of that default to int gives the result.
        /// </summary>
        private int Get(int frequency)
        {
            ReadOnlyValue<int> value;
            _currentMultiplier.TryGetValue(frequency, out value);
            return value;
        }

        private int Get(TToneAvgFrequencies frequency)
        {
            return Get((int) frequency);
        }

        /// <summary>
        /// Example: setting Multiplier500 to 3 fails CheckRange and goes to ThrowRangeException
        /// with "ptaFreq_500". Setting it to 1 when it already holds 1 stores nothing and raises no
        /// notification.
        /// </summary>
        private void Set(TToneAvgFrequencies frequency, int value)
        {
            if (! CheckRange(value))
            {

               ThrowRangeException(frequency.ToString(), value);
            }
             ReadOnlyValue<int> current;
            _currentMultiplier.TryGetValue((int)frequency, out current);
            // Comparing before storing keeps repeated assignments, such as those made while
            // loading, from firing Notify.
            if (current != value)
            {
                _currentMultiplier[(int)frequency] = (ReadOnlyValue<int>)value;
                Notify();
            }
        }

        /// <summary>
        /// The single store of all weights. The field is readonly and Initialize clears and refills
        /// it in place, so a reference handed out earlier through List sees the new contents.
        /// </summary>
        readonly ObjectInterfaceSortedList<int, ReadOnlyValue<int>, IReadOnlyValue<int>> _currentMultiplier = new ObjectInterfaceSortedList<int, ReadOnlyValue<int>, IReadOnlyValue<int>>();

        /// <summary>
        /// With DefaultValue on an XmlAttribute, the XmlSerializer leaves the attribute out when
        /// the value equals the default, so saved XML only lists weights that differ from the
        /// constants above.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(Default125)]
        [GlobalizedProperty("Multiplier125", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier125
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_125); }
            set { Set(TToneAvgFrequencies.ptaFreq_125, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default250)]
        [GlobalizedProperty("Multiplier250", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier250
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_250); }
            set { Set(TToneAvgFrequencies.ptaFreq_250, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default500)]
        [GlobalizedProperty("Multiplier500", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier500
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_500); }
            set { Set(TToneAvgFrequencies.ptaFreq_500, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default750)]
        [GlobalizedProperty("Multiplier750", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier750
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_750); }
            set { Set(TToneAvgFrequencies.ptaFreq_750, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default1000)]
        [GlobalizedProperty("Multiplier1000", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier1000
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_1000); }
            set { Set(TToneAvgFrequencies.ptaFreq_1000, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default1500)]
        [GlobalizedProperty("Multiplier1500", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier1500
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_1500); }
            set { Set(TToneAvgFrequencies.ptaFreq_1500, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default2000)]
        [GlobalizedProperty("Multiplier2000", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier2000
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_2000); }
            set { Set(TToneAvgFrequencies.ptaFreq_2000, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default3000)]
        [GlobalizedProperty("Multiplier3000", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier3000
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_3000); }
            set { Set(TToneAvgFrequencies.ptaFreq_3000, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default4000)]
        [GlobalizedProperty("Multiplier4000", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier4000
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_4000); }
            set { Set(TToneAvgFrequencies.ptaFreq_4000, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default6000)]
        [GlobalizedProperty("Multiplier6000", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier6000
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_6000); }
            set { Set(TToneAvgFrequencies.ptaFreq_6000, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default8000)]
        [GlobalizedProperty("Multiplier8000", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier8000
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_8000); }
            set { Set(TToneAvgFrequencies.ptaFreq_8000, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default12500)]
        [GlobalizedProperty("Multiplier12500", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier12500
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_12500); }
            set { Set(TToneAvgFrequencies.ptaFreq_12500, value); }
        }

        [XmlAttribute]
        [DefaultValue(Default16000)]
        [GlobalizedProperty("Multiplier16000", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public virtual int Multiplier16000
        {
            get { return Get(TToneAvgFrequencies.ptaFreq_16000); }
            set { Set(TToneAvgFrequencies.ptaFreq_16000, value); }
        }

        /// <summary>
        /// Cache from a frequency value to its TToneAvg flag. It stays null until the first
        /// CalculateToneAvg call.
        /// </summary>
        SortedList<int, TToneAvg> _toneAvgTranslated;

        /// <summary>
        /// Pairs the i-th value of TToneAvgFrequencies with the i-th value of TToneAvg.
        /// Enum.GetValues returns both sorted by underlying value, so the map is right only when
        /// both enums list matching members in the same sorted order and TToneAvg has at least as
        /// many values. Frequency values of zero or below are skipped.
        /// </summary>
        private void EnsureTToneAvgTranslated()
        {
            if (_toneAvgTranslated == null)
            {
                _toneAvgTranslated = new SortedList<int, TToneAvg>();
                IList names = Enum.GetValues(typeof(TToneAvg));
                IList counters = Enum.GetValues(typeof(TToneAvgFrequencies));
                for (int i = 0; i < counters.Count; i++)
                {
                    int conter = (int)counters[i];
                    if (conter > 0) // get rid of "none"
                        _toneAvgTranslated[conter] = (TToneAvg)names[i];
                }
            }
        }

        /// <summary>
        /// ORs together the flag of each frequency whose weight is at least minValue. Example with
        /// the defaults and minValue 1: 500, 1000 and 2000 pass, so the result is exactly their
        /// three flags. With minValue 2, nothing passes and the result stays TToneAvg.None.
        /// </summary>
        TToneAvg CalculateToneAvg(int minValue)
        {
            EnsureTToneAvgTranslated();
            TToneAvg result = TToneAvg.None;
            foreach (var value in Enum.GetValues(typeof(TToneAvgFrequencies)))
            {
                TToneAvg toneAvg;
                // A frequency without a mapped flag, such as one at or below zero, leaves toneAvg
                // at zero, and OR with zero changes nothing.
                _toneAvgTranslated.TryGetValue((int)value, out toneAvg);
                if (Get((TToneAvgFrequencies)value) >= minValue)
                    result |= toneAvg;
            }

            return result;
        }

        /// <summary>
        /// Flags for every frequency weighted 1 or 2.
        /// </summary>
        [Browsable(false)]
        public TToneAvg ToneAverageCalculationValues1
        {
            get
            {
                return CalculateToneAvg(1);
            }
        }

        /// <summary>
        /// Flags only for frequencies weighted 2.
        /// </summary>
        [Browsable(false)]
        public TToneAvg ToneAverageCalculationValues2
        {
            get
            {
                return CalculateToneAvg(2);
            }
        }

        /// <summary>
        /// Applies the shared 0..2 bounds to the base class's general range check.
        /// </summary>
        private static bool CheckRange(int actual)
        {
            return CheckRange(actual, MinValue, MaxValue);
        }

        /// <summary>
        /// Reports a value outside 0..2 through the base class's range exception, naming the
        /// frequency.
        /// </summary>
        private static void ThrowRangeException(string text, object value)
        {
            ThrowRangeException(text, value, MinValue, MaxValue);
        }

        #region ICloneable Members

        /// <summary>
        /// Copies this object through the generic Clone helper, typed as PtaFrequencyMultipliers.
        /// </summary>
        public override object Clone()
        {
            return this.Clone<PtaFrequencyMultipliers>(this);
        }

        #endregion
    }


    /// <summary>
    /// Adds nothing to the base class. It is a separate type that XmlInclude names for
    /// serialization.
    /// </summary>
    public class PtaFrequencyMultipliersAC : PtaFrequencyMultipliers
    {
    }

    /// <summary>
    /// Hides 125, 12500 and 16000 from editing and XML while reusing the base storage.
    /// </summary>
    public class PtaFrequencyMultipliersBC : PtaFrequencyMultipliers
    {
        /// <summary>
        /// Only the attributes change here. Reads and writes still go through the base Get and Set
        /// with range checks and Notify, and the stored weight (0 unless set) still takes part in
        /// CalculateToneAvg.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)] // omit for BC ConductionType!
        public override int Multiplier125
        {
            get
            {
                return base.Multiplier125;
            }

            set
            {
                base.Multiplier125 = value;
            }
        }

        [XmlIgnore]
        [Browsable(false)] // omit for BC ConductionType!
        public override int Multiplier12500
        {
            get
            {
                return base.Multiplier12500;
            }
            set
            {
                base.Multiplier12500 = value;
            }
        }

        [XmlIgnore]
        [Browsable(false)] // omit for BC ConductionType!
        public override int Multiplier16000
        {
            get
            {
                return base.Multiplier16000;
            }
            set
            {
                base.Multiplier16000 = value;
            }
        }
    }
}
