/*
 * Holds the ANL measurement type and an integer presentation time, with one shared instance
 * created on first use of the singleton Instance. Each setter goes through SetAndNotify with its
 * own notification ID, so listeners of OptionsChanged and IdentifiedOptionChanged hear only real
 * changes and can tell which property changed. Initialize copies the readable and writable
 * properties from another instance of this exact type with events suppressed, then sends one
 * ConfigUpdated notification. Attributes bind each property to its default, its visibility rule
 * and its localized text.
 */
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Contains various settings for the ANL measurement
    /// </summary>
    public class ANLMeasurementSettings : BaseOptionsSingleton<AudNotificationID, ANLMeasurementSettings>, IANLMeasurementSettings
    {
        #region Defaults

        private const ANLMeasurementType MeasurementTypeDefault = ANLMeasurementType.SweepFrequencyTest;
        private const int PresentationTimeDefault = 2;

        #endregion

        #region Data members

        /// <summary>
        /// Fields start at the defaults that the DefaultValue attributes name, so a new instance
        /// reports no changes from the defaults.
        /// </summary>
        private ANLMeasurementType _measurementType = MeasurementTypeDefault;
        private int _presentationTime = PresentationTimeDefault;

        #endregion



        #region Contstructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ANLMeasurementSettings"/> class.
        /// </summary>
        public ANLMeasurementSettings()
            : base(AudNotificationID.ConfigUpdated)
        {
        }


        #endregion

        #region IANLMeasurementSettings Members

        [DefaultValue(MeasurementTypeDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("MeasurementType", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public ANLMeasurementType MeasurementType
        {
            get
            {
                return _measurementType;
            }

            set
            {
                // If the value is equal, nothing is assigned and no event fires; otherwise it is
                // stored and Notify raises both events with ANLMeasurementType, unless events are
                // suppressed.
                this.SetAndNotify(ref this._measurementType, value, AudNotificationID.ANLMeasurementType);
            }
        }

        [DefaultValue(PresentationTimeDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("PresentationTime", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public int PresentationTime
        {
            get
            {
                return this._presentationTime;
            }

            set
            {
                // Any int is accepted; for example, changing 2 to 3 raises ANLPresentationTime,
                // and setting 2 again raises nothing.
                this.SetAndNotify(ref this._presentationTime, value, AudNotificationID.ANLPresentationTime);
            }
        }


        #endregion
    }
}
