using System.ComponentModel;
using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.WpfControls
{
    /// <summary>
    /// Which stored data a result row shows.
    /// </summary>
    public enum DataSource
    {
        Unknown,
        FrequencyMeasurements,
        FrequencyMeasurementsGain,
        SingleValueMeasurements,
        HarmonicDistortionMeasurements
    }

    /// <summary>
    /// Which measurement condition a row's description names: the signal level, the frequency or
    /// the duration; None: the description names none.
    /// </summary>
    public enum DescriptionFormatItemType
    {
        None,
        Frequency,
        SignalLevel,
        Duration
    }

    /// <summary>
    /// One row of the result table: a value of the section's test (a curve point, a single value
    /// or a distortion), its description and unit, and the measurement condition it was taken at.
    /// </summary>
    public class TableRowData : INotifyPropertyChanged
    {
        /// <summary>
        /// The value of a row with nothing measured.
        /// </summary>
        public const double NoValue = -32767d;

        private double value = NoValue;
        private string descriptionFormatItem0;

        private TableRowData(DataSource dataSource, string description, string unit,
                             DescriptionFormatItemType descriptionFormatItem0Type, string descriptionFormatItem0)
        {
            DataSource = dataSource;
            Description = description;
            Unit = unit;
            DescriptionFormatItem0Type = descriptionFormatItem0Type;
            this.descriptionFormatItem0 = descriptionFormatItem0;
            SingleValueType = HitDataTypes.None;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DataSource DataSource { get; private set; }

        /// <summary>
        /// The frequency of the curve point or distortion a row shows.
        /// </summary>
        public double Frequency { get; private set; }

        /// <summary>
        /// The kind of single value a row shows, combined with the section's data type.
        /// </summary>
        public HitDataTypes SingleValueType { get; private set; }

        public string Description { get; private set; }

        public string Unit { get; private set; }

        public DescriptionFormatItemType DescriptionFormatItem0Type { get; private set; }

        /// <summary>
        /// The measurement condition (level, frequency or duration) as text.
        /// </summary>
        public string DescriptionFormatItem0
        {
            get { return descriptionFormatItem0; }
            set
            {
                if (descriptionFormatItem0 == value)
                {
                    return;
                }
                descriptionFormatItem0 = value;
                OnPropertyChanged("DescriptionFormatItem0");
            }
        }

        public double Value
        {
            get { return value; }
            set
            {
                if (this.value.Equals(value))
                {
                    return;
                }
                this.value = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("IsEmpty");
            }
        }

        /// <summary>
        /// Nothing measured for this row.
        /// </summary>
        public bool IsEmpty
        {
            get { return CommonConstants.IsNotANumber(value); }
        }

        /// <summary>
        /// The OSPL90 output at a frequency, described by the signal level.
        /// </summary>
        public static TableRowData GetTableRowDataForOsplFrequency(double frequency, string description, string unit, string signalLevel)
        {
            return new TableRowData(DataSource.FrequencyMeasurements, description, unit, DescriptionFormatItemType.SignalLevel, signalLevel)
            {
                Frequency = frequency
            };
        }

        /// <summary>
        /// A single value of the OSPL90 curve (maximum, HFA), described by the signal level.
        /// </summary>
        public static TableRowData GetTableRowDataForOsplSingleValue(HitDataTypes singleValueType, string description, string unit, string signalLevel)
        {
            return SingleValue(singleValueType, description, unit, DescriptionFormatItemType.SignalLevel, signalLevel);
        }

        /// <summary>
        /// The full-on gain at a frequency, described by the signal level.
        /// </summary>
        public static TableRowData GetTableRowDataForFogFrequency(double frequency, string description, string unit, string signalLevel)
        {
            return new TableRowData(DataSource.FrequencyMeasurementsGain, description, unit, DescriptionFormatItemType.SignalLevel, signalLevel)
            {
                Frequency = frequency
            };
        }

        /// <summary>
        /// A single value of a gain curve (full-on gain, RTS), described by the signal level.
        /// </summary>
        public static TableRowData GetTableRowDataForFogSingleValue(HitDataTypes singleValueType, string description, string unit, string signalLevel)
        {
            return SingleValue(singleValueType, description, unit, DescriptionFormatItemType.SignalLevel, signalLevel);
        }

        /// <summary>
        /// The total harmonic distortion at a frequency.
        /// </summary>
        public static TableRowData GetTableRowDataForThd(double frequency, string description, string unit)
        {
            return new TableRowData(DataSource.HarmonicDistortionMeasurements, description, unit, DescriptionFormatItemType.None, null)
            {
                Frequency = frequency
            };
        }

        /// <summary>
        /// The equivalent input noise.
        /// </summary>
        public static TableRowData GetTableRowDataForEIN(string description, string unit)
        {
            return SingleValue(HitDataTypes.EquivInputNoise, description, unit, DescriptionFormatItemType.None, null);
        }

        /// <summary>
        /// The battery current.
        /// </summary>
        public static TableRowData GetTableRowDataForBatteryDrain(string description, string unit)
        {
            return SingleValue(HitDataTypes.BatteryCurrent, description, unit, DescriptionFormatItemType.None, null);
        }

        /// <summary>
        /// The attack or release time, described by the test frequency.
        /// </summary>
        public static TableRowData GetTableRowDataForAttackReleaseTime(HitDataTypes singleValueType, string description, string unit, string frequency)
        {
            return SingleValue(singleValueType, description, unit, DescriptionFormatItemType.Frequency, frequency);
        }

        /// <summary>
        /// A single value of the input/output curve (knee point), described by the test frequency.
        /// </summary>
        public static TableRowData GetTableRowDataForIo(HitDataTypes singleValueType, string description, string unit, string frequency)
        {
            return SingleValue(singleValueType, description, unit, DescriptionFormatItemType.Frequency, frequency);
        }

        /// <summary>
        /// A single value of the telecoil tests, described as the caller says.
        /// </summary>
        public static TableRowData GetTableRowDataForTelecoil(HitDataTypes singleValueType, DescriptionFormatItemType descriptionFormatItemType,
                                                              string description, string unit, string descriptionFormatItem)
        {
            return SingleValue(singleValueType, description, unit, descriptionFormatItemType, descriptionFormatItem);
        }

        /// <summary>
        /// The average front/back ratio, described by the adaptation time.
        /// </summary>
        public static TableRowData GetTableRowDataForFrontBackRatio(string description, string unit, string duration)
        {
            return SingleValue(HitDataTypes.TotalAverage, description, unit, DescriptionFormatItemType.Duration, duration);
        }

        private static TableRowData SingleValue(HitDataTypes singleValueType, string description, string unit,
                                                DescriptionFormatItemType descriptionFormatItemType, string descriptionFormatItem)
        {
            return new TableRowData(DataSource.SingleValueMeasurements, description, unit, descriptionFormatItemType, descriptionFormatItem)
            {
                SingleValueType = singleValueType
            };
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
