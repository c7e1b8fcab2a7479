/*
 * Finds the next stimulus routing that is offered and survives validation, and checks masking
 * routings. GetNextStimulus cycles Ac, Bc, Both and skips values missing from the offered list. It
 * removes values that fail, so the shared list shrinks and an empty list raises an exception.
 * VerifyStimulus and VerifyMasking share Verify, which differs only in which channel's signal
 * output it compares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal class RoutingCalculator
    {
        /// <summary>
        /// The list is held by reference, so routings removed in GetNextStimulus disappear from the
        /// caller's list too.
        /// </summary>
        private readonly List<RoutingSelection> _possibleStimulusRoutings;
        private readonly IConfiguration _config;
        private readonly bool _isTone;
        private readonly MeasurementSettings _ms;
        private readonly Channel _stimulusChannel;
        private readonly Channel _maskingChannel;

        internal RoutingCalculator(List<RoutingSelection> possibleStimulusRoutings, IConfiguration config, MeasurementSettings ms, bool isTone, Channel stimulusChannel, Channel maskingChannel)
        {
            _possibleStimulusRoutings = possibleStimulusRoutings;
            _ms = ms;
            _config = config;
            _isTone = isTone;
            _stimulusChannel = stimulusChannel;
            _maskingChannel = maskingChannel;
        }

        internal RoutingSelection GetNextStimulus(RoutingSelection routing)
        {
            // This is reached either on an empty input list or after every candidate has been
            // removed as failing.
            if (!_possibleStimulusRoutings.Any())
            {
                throw new Exception("No ears found");
            }

            var next = GetNextEnumValue(routing);

            if (!_possibleStimulusRoutings.Contains(next))
            {
                return GetNextStimulus(next);
            }

            var validationOk = VerifyStimulus(next);
            if (validationOk)
            {
                return next;
            }

            _possibleStimulusRoutings.Remove(next);
            return GetNextStimulus(next);
        }

        internal bool VerifyStimulus(RoutingSelection routing)
        {
            return Verify(routing, true);
        }

        internal bool VerifyMasking(RoutingSelection? routing)
        {
            // No masking routing means there is nothing to reject.
            if (routing == null)
            {
                return true;
            }
            return Verify(routing.Value, false);
        }

        private bool Verify(RoutingSelection routing, bool isStimulus)
        {
            var mode = _isTone ? TM.PureTone : TM.Speech;
            var channel = isStimulus ? _stimulusChannel : _maskingChannel;
            var calculator = new MeasurementSettingsCalculator(_config, mode, null);
            var validator = new MeasurementSettingsValidatorT2(AudService.Instance.Audiometer.GetCustomCorrector(), true);

            // The stimulus channel is always passed as the last argument, even when the routing is
            // checked for the masking channel.
            var existing = calculator.GetFrom(routing, channel, _stimulusChannel);

            // This is read before validation so it can be compared with the output the validator
            // settles on.
            var existingOutputSignal = existing.MeasCond.GetSignalOutput(channel);

            var validationResult = validator.Validate(_ms, existing);

            if (validationResult.TransducerErrors.Any())
            {
                return false;
            }

            var theSignalOutput = validationResult.FullMs.MeasCond.GetSignalOutput(channel);

            // The routing is accepted only when there are no transducer errors and validation
            // leaves the chosen channel's signal output as the routing produced it.
            return existingOutputSignal == theSignalOutput;
        }

        /// <summary>
        /// Any value other than Ac or Bc, including Both, restarts the cycle at Ac.
        /// </summary>
        private static RoutingSelection GetNextEnumValue(RoutingSelection routing)
        {
            switch (routing)
            {
                case RoutingSelection.Ac:
                    return RoutingSelection.Bc;
                case RoutingSelection.Bc:
                    return RoutingSelection.Both;
                case RoutingSelection.Both:
                default:
                    return RoutingSelection.Ac;
            }
        }
    }
}
