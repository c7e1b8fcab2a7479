using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Contains various settings for the Amtas measurement
    /// </summary>
    public class AmtasMeasurementSettings : BaseOptionsSingleton<AudNotificationID, AmtasMeasurementSettings>, IAmtasMeasurementSettings
    {
        #region DefaultValues

        private const bool IncludeBoneConductionDefault = true;

        #endregion

        #region DefaultContructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AmtasMeasurementSettings"/> class.
        /// </summary>
        public AmtasMeasurementSettings()
            : base(AudNotificationID.ConfigUpdated)
        {
            // Changes inside the shared frequency object are re-raised through this settings
            // object, so listeners on the settings also hear about frequency toggles.
            this.interoctaveFrequencies.OptionsChanged += (sender, e) => this.Notify(e);
        }

        #endregion

        #region IAmtasMeasurementSettings Members

        /// <summary>
        /// Readonly so the event wiring in the constructor stays valid; the setter copies values
        /// into this object instead of replacing it.
        /// </summary>
        private readonly InteroctaveFrequencies interoctaveFrequencies = new InteroctaveFrequencies();

        /// <summary>
        /// Gets or sets the interoctave frequencies.
        /// </summary>
        /// <value>The value of the interoctave frequency setting. </value>
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("InteroctaveFrequencies", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public InteroctaveFrequencies InteroctaveFrequencies
        {
            get
            {
                return this.interoctaveFrequencies;
            }

            set
            {
                // Copies the given values into the existing instance rather than swapping
                // references, which keeps the OptionsChanged subscription intact.
                this.interoctaveFrequencies.Initialize(value);
            }
        }

        /// <summary>
        /// Explicit interface member exposes the same instance read-only through
        /// IAmtasMeasurementSettings.
        /// </summary>
        IInteroctaveFrequencies IAmtasMeasurementSettings.InteroctaveFrequencies
        {
            get
            {
                return this.interoctaveFrequencies;
            }
        }

        private bool includeBoneConduction = IncludeBoneConductionDefault; 

        /// <summary>
        /// Gets or sets a value indicating whether the BC measurement is included.
        /// </summary>
        /// <value>
        /// <c>true</c> if the BC measurement is included; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(IncludeBoneConductionDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("IncludeBoneConduction", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool IncludeBoneConduction
        {
            get
            {
                return this.includeBoneConduction;
            }

            set
            {
            }
        }

        #endregion
    }
}
