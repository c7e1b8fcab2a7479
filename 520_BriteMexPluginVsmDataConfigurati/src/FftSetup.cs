/*
 * Holds FFT rate, averaging level and peak-hold and peak-fall display settings for a measurement,
 * with localized property-grid metadata. Each numeric setter hands its value and bounds to
 * Configuration.CheckRange before storing it. Setters store the value unconditionally but, only
 * when it differs, call OnFftSettingsChanged, which raises FftSettingsChanged and then Changed.
 * Derived classes call OnSettingsChanged to raise Changed alone, and Initialize copies all five
 * settings from another instance.
 */
namespace BriteMex.Plugin.Vsm.Data.Configuration
{
	using System;
	using System.ComponentModel;
	using System.Xml.Serialization;
    using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
    using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
    using BriteMex.Utility;

    public class FftSetup : GlobalizedObject
    {
        #region Events

        /// <summary>
        /// Raised only for changes to the five FFT and peak settings, always before Changed.
        /// </summary>
        public event EventHandler FftSettingsChanged;
        /// <summary>
        /// Raised for any settings change, including those derived classes report through
        /// OnSettingsChanged.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Fields

        private FftRate fftRate = FftRate.Rate10ms;
        private AveragingLevel fftAverage = AveragingLevel.Level500;
        private int peakHoldTimeMs = 500;
        private int peakFallTimeMS = 100;
        /// <summary>
        /// Default 1 dB, which PeakFallStepdB10 reports as 10.
        /// </summary>
        private double peakFallStepdB = 1;

        #endregion

        #region Methods

        internal void Initialize(FftSetup initialObject)
        {
            // Rate and averaging go through their setters and so raise change events when they
            // differ; the three peak values below are written to fields directly, with no range
            // check and no events.
            this.FftAverage = initialObject.FftAverage;
            this.FftRate = initialObject.FftRate;
            this.peakFallStepdB = initialObject.PeakFallStepdB;
            this.peakFallTimeMS = initialObject.peakFallTimeMS;
            this.peakHoldTimeMs = initialObject.PeakHoldTimeMs;
        }
        #endregion

        #region Properties

        [TypeConverter(typeof(FftRateConverter))]
        [DefaultValue(FftRate.Rate10ms)]
        [GlobalizedProperty("FftRate", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "AdvancedSettings")]
        virtual public FftRate FftRate
        {
            get
            {
                return this.fftRate;
            }
            set
            {
                // Compared before storing, so re-assigning the current rate stores it but raises
                // nothing.
                bool hasChanged = (this.fftRate != value);

                this.fftRate = value;

                if (hasChanged)
                {
                    OnFftSettingsChanged();
                }
            }
        }

        [TypeConverter(typeof(FftAverageConverter))]
        [DefaultValue(AveragingLevel.Level500)]
        [GlobalizedProperty("FftAverage", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "AdvancedSettings")]
        public AveragingLevel FftAverage
        {
            get
            {
                return this.fftAverage;
            }
            set
            {
                bool hasChanged = (this.fftAverage != value);

                this.fftAverage = value;

                if (hasChanged)
                {
                    OnFftSettingsChanged();
                }
            }
        }

        [DefaultValue(500)]
        [TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("PeakHoldTimeMs", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "AdvancedSettings")]
        virtual public int PeakHoldTimeMs
        {
            get
            {
                return this.peakHoldTimeMs;
            }
            set
            {
                // Accepted range is 0 to 10000 milliseconds.
                Configuration.CheckRange(
                    "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions",
                    "PeakHoldTimeMs", (int)value, 0, 10000);
                bool hasChanged = (this.peakHoldTimeMs != value);

                this.peakHoldTimeMs = (int)value;

                if (hasChanged)
                {
                    OnFftSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Serialized form of the peak fall time; it is hidden from the grid while PeakFallTimeMS2
        /// is shown there and excluded from XML, so both name the same field.
        /// </summary>
        [DefaultValue(100)]
        [TypeConverter(typeof(MilliSecondConverter))]
        [Browsable(false)]
        public int PeakFallTimeMS
        {
            get
            {
                return this.PeakFallTimeMS2;
            }
            // Example: a stored 5 becomes 10 and then meets the 10 to 1000 range of
            // PeakFallTimeMS2; values above 1000 are passed on unchanged.
            set
            {
                // Values less than 10 are raised to 10.
                this.PeakFallTimeMS2 = value < 10 ? 10 : value;
            }
        }

        [DefaultValue(100)]
        [TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("PeakFallTimeMS", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "AdvancedSettings")]
        [XmlIgnore]
        virtual public int PeakFallTimeMS2
        {
            get
            {
                return this.peakFallTimeMS;
            }
            set
            {
                // Lower bound 10 matches the clamp in PeakFallTimeMS.
                Configuration.CheckRange(
                    "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions",
                    "PeakFallTimeMS", (int)value, 10, 1000);
                bool hasChanged = (this.peakFallTimeMS != value);

                this.peakFallTimeMS = (int)value;

                if (hasChanged)
                {
                    OnFftSettingsChanged();
                }
            }
        }

        [DefaultValue(1D)]
        [TypeConverter(typeof(DecibelConverter))]
        [GlobalizedProperty("PeakFallStepdB", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "AdvancedSettings")]
        virtual public double PeakFallStepdB
        {
            get
            {
                return this.peakFallStepdB;
            }
            set
            {
                // Accepted range is 0.1 to 10 dB.
                Configuration.CheckRange(
                    "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions",
                    "PeakFallStepdB", value, 0.1, 10);
                bool hasChanged = (this.peakFallStepdB != value);

                this.peakFallStepdB = (double)value;

                if (hasChanged)
                {
                    OnFftSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Peak fall step in 1/10th of a dB. (Readonly, calculated from value of PeakFallStepdB)
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public int PeakFallStepdB10
        {
            get
            {
                // Scales and truncates toward zero: 1.25 dB gives 12.5, returned as 12.
                return (int)(this.peakFallStepdB * 10);
            }
        }

        #endregion

        /// <summary>
        /// FftSettingsChanged is raised first, so its handlers run before those of Changed.
        /// </summary>
        private void OnFftSettingsChanged()
        {
            if (FftSettingsChanged != null)
            {
                FftSettingsChanged(this, EventArgs.Empty);
            }

            OnSettingsChanged();
        }

        /// <summary>
        /// Raises Changed without FftSettingsChanged.
        /// </summary>
        protected void OnSettingsChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
