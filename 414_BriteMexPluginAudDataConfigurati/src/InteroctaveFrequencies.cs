using System.Collections.Generic;
using BriteMex.Plugin.Aud;
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{

    /// <summary>
    /// Shown as an expandable node in the settings grid, with its four yes/no entries ordered by
    /// PropertyOrder.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<InteroctaveFrequencies, AudNotificationID>))]
    public class InteroctaveFrequencies : ExpandableOption<AudNotificationID>, IInteroctaveFrequencies
    {
        #region DefaultValues

        private const bool Use750HzDefault = true;
        private const bool Use1500HzDefault = true;
        private const bool Use3000HzDefault = true;
        private const bool Use6000HzDefault = true;

        #endregion

        private bool use750Hz = Use750HzDefault;
        private bool use1500Hz = Use1500HzDefault;
        private bool use3000Hz = Use3000HzDefault;
        private bool use6000Hz = Use6000HzDefault;

        #region DefaultContructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InteroctaveFrequencies"/> class.
        /// </summary>
        public InteroctaveFrequencies()
            : base(AudNotificationID.ConfigUpdated)
        {
        }

        #endregion

        #region IInteroctaveFrequencies Members

        /// <summary>
        /// Gets or sets the value of the 750 Hz setting.
        /// </summary>
        /// <value>The value of the 750 Hz setting. </value>
        [DefaultValue(Use750HzDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(1)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Use750Hz", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Use750Hz
        {
            get
            {
                return this.use750Hz;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the value of the 1500Hz setting.
        /// </summary>
        /// <value>The value of the 1500Hz setting. </value>
        [DefaultValue(Use1500HzDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(2)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Use1500Hz", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Use1500Hz
        {
            get
            {
                return this.use1500Hz;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the value of the 3000Hz setting.
        /// </summary>
        /// <value>The value of the 3000Hz setting. </value>
        [DefaultValue(Use3000HzDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(3)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Use3000Hz", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Use3000Hz
        {
            get
            {
                return this.use3000Hz;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the value of the 6000Hz setting.
        /// </summary>
        /// <value>The value of the 6000Hz setting. </value>
        [DefaultValue(Use6000HzDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyOrder(4)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Use6000Hz", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Use6000Hz
        {
            get
            {
                return this.use6000Hz;
            }

            set
            {
            }
        }

        #endregion

        #region HelperMethods

        /// <summary>
        /// get this option type as the enum utilized for communication with PC-Control
        /// </summary>
        public InteroctaveFreqUsages GetEnum()
        {
            return InteroctaveFreqUsages.Bit3;
        }

        /// <summary>
        /// Each frequency flag maps to one bit of the enum; for example a value holding Bit2 and
        /// Bit4 turns on 750 Hz and 3000 Hz and turns the others off.
        /// </summary>
        public void UpdateFromEnum(InteroctaveFreqUsages freqUsages)
        {
            this.Use750Hz = freqUsages.HasFlag(InteroctaveFreqUsages.Bit2);
            this.Use1500Hz = freqUsages.HasFlag(InteroctaveFreqUsages.Bit3);
            this.Use3000Hz = freqUsages.HasFlag(InteroctaveFreqUsages.Bit4);
            this.Use6000Hz = freqUsages.HasFlag(InteroctaveFreqUsages.Bit5);
        }

        /// <summary>
        /// Gets the interoctave frequencies used in this measurement setup.
        /// </summary>
        /// <returns>An integer array with the interoctave frequencies.</returns>
        public int[] GetFrequencies()
        {
            // Frequencies are added in ascending order, so the result is sorted; with every flag
            // off the array is empty, not null.
            List<int> frequencies = new List<int>();
            if (this.use750Hz)
            {
                frequencies.Add(750);
            }

            if (this.use1500Hz)
            {
                frequencies.Add(1500);
            }

            if (this.use3000Hz)
            {
                frequencies.Add(3000);
            }

            if (this.use6000Hz)
            {
                frequencies.Add(6000);
            }

            // With all defaults on this returns {750, 1500, 3000, 6000}.
            return frequencies.ToArray();
        }
        #endregion

        /// <summary>
        /// The copy is built by Initialize, so it carries the same four flags as this instance.
        /// </summary>
        public override object Clone()
        {
            return this.Clone<InteroctaveFrequencies>(this);
        }
    }
}
