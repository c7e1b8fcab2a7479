/*
 * Picks the next masking transducer that is both offered and accepted for the masking channel.
 * GetNext walks the fixed cycle in GetNextEnumValue and skips values that are not in the offered
 * list. It deletes from that list any value that fails Verify, so the list shrinks over repeated
 * calls and an exhausted list ends the search with an exception. Verify first checks the
 * transducer against the configuration and the feature licence controller. Validate then builds
 * masking settings and confirms that the validator keeps that transducer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal sealed class MaskingTransducerCalculator
    {
        /// <summary>
        /// This is the same list object the caller passed in, so removals in GetNext change it for
        /// the caller as well.
        /// </summary>
        private readonly List<TransducerSelection> _possibleTransducers;
        private readonly IConfiguration _config;
        private readonly MeasurementSettings _ms;
        private readonly bool _isTone;
        private readonly Channel _maskingChannel;

        internal MaskingTransducerCalculator(bool isTone, IConfiguration config, MeasurementSettings ms, List<TransducerSelection> possibleTransducers, Channel maskingChannel)
        {
            _isTone = isTone;
            _config = config;
            _ms = ms;
            _possibleTransducers = possibleTransducers;
            _maskingChannel = maskingChannel;
        }

        internal TransducerSelection GetNext(TransducerSelection transducer)
        {
            // This is also the stop condition: failing candidates are removed below, so once every
            // one has failed this throws instead of recursing further.
            if (!_possibleTransducers.Any())
            {
                throw new Exception("No masking transducers found");
            }

            var next = GetNextEnumValue(transducer);

            if (!_possibleTransducers.Contains(next))
            {
                return GetNext(next);
            }

            var validationOk = Verify(next);
            if (validationOk)
            {
                return next;
            }

            // Dropping the rejected value means the next lap of the cycle skips it without
            // validating it again.
            _possibleTransducers.Remove(next);
            return GetNext(next);
        }

        internal bool Verify(TransducerSelection transducer)
        {
            var useOk = MeasurementSettingsHelper.VerifyTransducer(transducer, _config, AudService.Instance.FeatureLicenseCntrl);

            if (!useOk)
            {
                return false;
            }

            return Validate(transducer);
        }

        private bool Validate(TransducerSelection transducer)
        {
            var mode = _isTone ? TM.PureTone : TM.Speech;
            var calculator = new MeasurementSettingsCalculator(_config, mode, null);
            var validator = new MeasurementSettingsValidatorT2(AudService.Instance.Audiometer.GetCustomCorrector(), true);

            var existing = calculator.GetFrom(transducer, _maskingChannel);

            var validationResult = validator.Validate(_ms, existing);
            if (validationResult.TransducerErrors.Any())
            {
                return false;
            }

            var theTransducer = MeasurementSettingsHelper.GetValueTransducer(validationResult.FullMs, _maskingChannel);

            // The validator may settle on another transducer in FullMs, and the candidate counts
            // only if it is kept unchanged.
            return transducer == theTransducer;
        }

        /// <summary>
        /// The cycle order is Undefined, Ta, TaRb, TaRbPh, then back to Undefined; Phone and any
        /// other value throw.
        /// </summary>
        internal static TransducerSelection GetNextEnumValue(TransducerSelection current)
        {

            switch (current)
            {
                case TransducerSelection.Undefined:
                    return TransducerSelection.Ta;
                case TransducerSelection.Ta:
                    return TransducerSelection.TaRb;
                case TransducerSelection.TaRb:
                    return TransducerSelection.TaRbPh;
                case TransducerSelection.TaRbPh:
                    return TransducerSelection.Undefined;
                case TransducerSelection.Phone:
                    throw new ArgumentOutOfRangeException("No support for HF Phone.");

                default:
                    throw new ArgumentOutOfRangeException("current", current, null);
            }
        }
    }
}
