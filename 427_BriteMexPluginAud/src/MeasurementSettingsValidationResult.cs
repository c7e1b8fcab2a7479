/*
 * Carries the outcome of one validation run: the corrected full settings, the delta to apply, the
 * settings that were passed in, and the transducer errors found.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    public sealed class MeasurementSettingsValidationResult
    {
        readonly MeasurementSettings _fullMs;
        readonly MeasurementSettings _deltaMs;
        readonly MeasurementSettings _inputMs;
        readonly List<TransducerError> _transducerErrors;

        /// <summary>
        /// The validator passes null for fullMs and deltaMs when a serious transducer error ends
        /// validation early, so callers must check both before use.
        /// </summary>
        public MeasurementSettingsValidationResult(MeasurementSettings fullMs, 
            MeasurementSettings deltaMs, MeasurementSettings inputMs, 
            List<TransducerError> transducerErrors)
        {
            _fullMs = fullMs;
            _deltaMs = deltaMs;
            _inputMs = inputMs;
            _transducerErrors = transducerErrors;
        }

        public MeasurementSettings FullMs
        {
            get { return _fullMs; }
        }

        public MeasurementSettings DeltaMs
        {
            get { return _deltaMs; }
        }

        public MeasurementSettings InputMs
        {
            get { return _inputMs; }
        }

        /// <summary>
        /// The list instance itself is returned, so a caller that changes it changes what every
        /// other holder of this result sees.
        /// </summary>
        public List<TransducerError> TransducerErrors
        {
            get { return _transducerErrors; }
        }
    }
}
