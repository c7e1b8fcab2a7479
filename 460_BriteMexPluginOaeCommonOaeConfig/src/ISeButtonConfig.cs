/*
 * Extends the button configuration with read-only spontaneous-measurement settings: mode, level,
 * sample rate, accepted sweeps, and a timeout with its enable flag.
 */
#region Using directives

using BriteMex.Plugin.Oae.Common.Types;

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public interface ISeButtonConfig : IButtonConfig
    {

        SpontaneousMeasurementMode MeasurementMode
        {
            get;
        }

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

        /// <summary>
        /// Timeout is paired with TimeoutEnabled below, the same pair that ITeButtonConfig
        /// declares.
        /// </summary>
        int Timeout
        {
            get;
        }

        bool TimeoutEnabled
        {
            get;
        }
    }
}
