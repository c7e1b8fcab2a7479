using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Interface used internally by AudPlugin to inject a custom made corrector (as opposed to the
    /// default corrector) when AudCorrection plugin is used on site.
    /// </summary>
    public interface ICustomCorrector
    {
        /// <summary>
        /// Corrects wrong transducers. Parameter meanings are as in DecideOnTransducerConstellation.
        /// </summary>
        /// <param name="mergedMs"></param>
        /// <param name="oldMs"></param>
        /// <param name="deltaMs"></param>
        /// <param name="acceptNoTransducers"></param>
        /// <returns></returns>
        List<TransducerError> CorrectTransducers(MeasurementSettings mergedMs, MeasurementSettings oldMs, MeasurementSettings deltaMs, bool acceptNoTransducers);
        /// <summary>
        /// Corrects a frequency range not supported by the current audiometer.
        /// Parameter meaning as in DecideOnTransducerConstellation.
        /// </summary>
        /// <param name="mergedMs"></param>
        /// <param name="oldMs"></param>
        /// <param name="deltaMs"></param>
        void CorrectFrequencyRange(MeasurementSettings mergedMs, MeasurementSettings oldMs, MeasurementSettings deltaMs);
        /// <summary>
        /// Corrects max levels of transducers when they are falsely exceeded.
        /// Parameter meaning as in DecideOnTransducerConstellation.
        /// </summary>
        /// <param name="mergedMs"></param>
        /// <param name="alwaysAllowLoudPlay"></param>
        void CorrectMaxLevels(MeasurementSettings mergedMs, bool alwaysAllowLoudPlay);
        /// <summary>
        /// Gets Audiometer Id info. 
        /// </summary>
        IHasDeviceInfo GetDeviceInfo();
    }
}
