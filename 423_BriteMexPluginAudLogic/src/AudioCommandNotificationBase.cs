using System;

using BriteMex.Plugin;
using BriteMex.Plugin.Aud;

using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Aud.Data.Configuration;

using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;

using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Plugin.Aud.Logic
{
    #region Undo/Redo namespace

    abstract internal class AudioCommandNotificationBase : CommandNotificationBase
    {
        protected AudioCommandNotificationBase(string commandName) 
            : base(commandName) { }

        /// <summary>
        /// Invokes the command
        /// </summary>
        /// <param name="measurementData"></param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="measurementData"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="measurementData"/> is an empty array.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="measurementData"/>[0] is not an AudioMeasurement object.
        /// </exception>
        public override void Invoke(ICloneable[] measurementData)
        {
            // Only the first element is used; any further entries are ignored.
            if (measurementData == null)
                throw new ArgumentNullException("measurementData");
            
            if (measurementData.Length == 0)
                throw new ArgumentOutOfRangeException("measurementData");

            AudioMeasurement audioMeasurement = measurementData[0] as AudioMeasurement;
            if (audioMeasurement == null)
                throw new ArgumentException(ResourceStrings.MustBeAudiomeasurement, "measurementData");

            // Dispatches to the typed overload, where each command applies its change.
            this.Invoke(audioMeasurement);
        }

        /// <summary>
        /// Invoke with proper type
        /// </summary>
        /// <param name="audioMeasurement"></param>
        protected abstract void Invoke(AudioMeasurement audioMeasurement);
    }

    #endregion
}
