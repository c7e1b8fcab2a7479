/*
 * Holds the Thd settings: three signal levels and a flag to run the test by default. Each signal
 * level has limits 0 to 150 and becomes read-only under ANSI or IEC. An instance can also carry
 * one test frequency, fixed at construction, which GetCurrentSignalLevel uses to pick the matching
 * level. The default constructor leaves the frequency at -1, and the copy constructor builds a
 * per-frequency copy from an existing set.
 */
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
    [TypeConverterAttribute(typeof(ExpandableObjectConverter<ThdParameters, MeasurementSettingsId>))]
    [RefreshProperties(RefreshProperties.All)]
    public class ThdParameters : HitExpandableOption<MeasurementSettingsId>
    {
        private const string StringTable = "BriteMex.Plugin.Hit.Logic.Configuration.ThdParametersStrings";

        private int frequency;
        private bool runThdAsDefault = true;
        private int signalLevel1 = 70;
        private int signalLevel2 = 70;
        private int signalLevel3 = 65;

        public ThdParameters()
            : base(MeasurementSettingsId.ThdParameters)
        {
            // -1 matches none of the frequencies GetCurrentSignalLevel checks, so a default
            // instance reports SignalLevel1.
            frequency = -1;
        }

        /// <summary>
        /// Copies the three signal levels through their setters and stores frequency.
        /// RunThdAsDefault is not copied and keeps its initializer value true. A null otherThd
        /// throws NullReferenceException at the first read.
        /// </summary>
        public ThdParameters(ThdParameters otherThd, int frequency) : base (MeasurementSettingsId.ThdParameters)
        {
            SignalLevel1 = otherThd.SignalLevel1;
            SignalLevel2 = otherThd.SignalLevel2;
            SignalLevel3 = otherThd.SignalLevel3;

            this.frequency = frequency;
        }

        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("RunThdAsDefault", Table = StringTable)]
        [DefaultValue(true)]
        public bool RunThdAsDefault
        {
            get { return runThdAsDefault; }
            set { SetAndNotify(ref runThdAsDefault, value); }
        }

        [TypeConverter(typeof(int))]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [GlobalizedProperty("SignalLevel1", Table = StringTable)]
        [DefaultValue(70)]
        public int SignalLevel1
        {
            get { return signalLevel1; }
            set { SetAndNotify(ref signalLevel1, value, 0, 150); }
        }

        [TypeConverter(typeof(int))]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [GlobalizedProperty("SignalLevel2", Table = StringTable)]
        [DefaultValue(70)]
        public int SignalLevel2
        {
            get { return signalLevel2; }
            set { SetAndNotify(ref signalLevel2, value, 0, 150); }
        }

        [TypeConverter(typeof(int))]
        [PropertyIsReadOnly(typeof(IsReadOnlyWithAnsiAndIec))]
        [GlobalizedProperty("SignalLevel3", Table = StringTable)]
        [DefaultValue(65)]
        public int SignalLevel3
        {
            get { return signalLevel3; }
            set { SetAndNotify(ref signalLevel3, value, 0, 150); }
        }

       #region Methods

        public int GetFrequency()
        {
            return frequency;
        }

        /// <summary>
        /// Maps the frequency to a level: 500 gives SignalLevel1, 800 gives SignalLevel2 and 1600
        /// gives SignalLevel3. For example, a copy built with 1600 and default levels returns 65.
        /// </summary>
        public int GetCurrentSignalLevel()
        {
            if (GetFrequency() == 500)
                return SignalLevel1;
            else if (GetFrequency() == 800)
                return SignalLevel2;
            else if (GetFrequency() == 1600)
                return SignalLevel3;
            // Any other frequency, including the default -1, falls back to SignalLevel1.
            return SignalLevel1;
        }

       #endregion

        public override object Clone()
        {
            return Clone<ThdParameters>(this);
        }
    }
}
