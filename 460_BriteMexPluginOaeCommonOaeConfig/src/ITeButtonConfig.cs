/*
 * Extends the button configuration with read-only TE settings. It repeats level, sample rate,
 * accepted sweeps and timeout from ISeButtonConfig without a common base. It adds stimulus type,
 * pure-tone frequency and duration, acceptance criteria and a measurement mode.
 */
#region Using directives

using BriteMex.Plugin.Oae.Common.Types;

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public interface ITeButtonConfig : IButtonConfig
    {
        #region Properties

        int Level
        {
            get;
        }

        double SampleRate
        {
            get;
        }

        int AcceptedSweeps
        {
            get;
        }

        int Timeout
        {
            get;
        }

        bool TimeoutEnabled
        {
            get;
        }

        StimulusType StimulusType
        {
            get;
        }

        int PureToneFrequency
        {
            get;
        }

        int PureToneDuration
        {
            get;
        }

        TeAcceptanceCriteria AcceptanceCriteria
        {
            get;
        }

        /// <summary>
        /// This is a different enum from the SpontaneousMeasurementMode used in ISeButtonConfig.
        /// </summary>
        MeasurementMode MeasurementMode
        {
            get;
        }
        #endregion // Properties
    }
}
