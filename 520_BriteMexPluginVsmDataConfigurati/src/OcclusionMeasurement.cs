using System;
using System.ComponentModel;

using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Measurement configuration for Earmold Occlusion Measurement
    /// </summary>
    public class OcclusionMeasurement : FftSetup, ICloneable
    {
        /// <summary>
        /// The defaults must match the DefaultValue attributes, 125 and 500 Hz; each bound is
        /// limited on its own to the range 100 to 10000.
        /// </summary>
        private int fftRangeLowerFrequency = 125;
        private int fftRangeHigherFrequency = 500;


        /// <summary>
        /// Initializes this objects properties with values copied from
        /// a passed object
        /// </summary>
        /// <param name="initialObject">The object from which to copy the properties.</param>
        public void Initialize(OcclusionMeasurement initialObject)
        {
            // The fields are copied directly, so range checks and change notification are skipped
            // during a copy.
            base.Initialize(initialObject as FftSetup);
            fftRangeLowerFrequency = initialObject.FftRangeLowerFrequency;
            fftRangeHigherFrequency = initialObject.FftRangeHigherFrequency;
        }


        /// <summary>
        /// Gets or sets the minimum target frequency when displaying an FFT analysis
        /// </summary>
        [DefaultValue(125)]
        [TypeConverter(typeof(HertzConverter))]
        [GlobalizedProperty("FftRangeLowerFrequency",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public int FftRangeLowerFrequency
        {
            get
            {
                return fftRangeLowerFrequency;
            }
            set
            {
                // Each bound is checked only against its own range; the lower bound is never
                // compared with the upper bound.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "FftRangeLowerFrequency", value, 100, 10000);
                // The notification is raised before the field is updated, so listeners that read
                // the property at that moment still see the old value.
                if (value != fftRangeLowerFrequency)
                    OnSettingsChanged();
                fftRangeLowerFrequency = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum target frequency when displaying an FFT analysis
        /// </summary>
        [DefaultValue(500)]
        [TypeConverter(typeof(HertzConverter))]
        [GlobalizedProperty("FftRangeHigherFrequency",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public int FftRangeHigherFrequency
        {
            get
            {
                return fftRangeHigherFrequency;
            }
            set
            {
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "FftRangeHigherFrequency", value, 100, 10000);
                if (value != fftRangeHigherFrequency)
                    OnSettingsChanged();
                fftRangeHigherFrequency = value;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object
        /// </summary>
        /// <returns>The copy of this object</returns>
        public object Clone()
        {
            OcclusionMeasurement newMeasurement = new OcclusionMeasurement();
            newMeasurement.Initialize(this);
            return (newMeasurement);
        }

    }
}
