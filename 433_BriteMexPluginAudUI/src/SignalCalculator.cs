/*
 * Chooses the next stimulus signal and checks signals and the stimulus lock against the current
 * measurement settings. Tone and speech use separate three-step cycles, picked by _isTone.
 * GetNextStimulus skips signals not in the offered list, and in tone mode it returns the first
 * offered one without validation. In speech mode a signal failing ValidateAsStimulus is removed
 * from the shared list, and the search moves on until one passes or the list is empty. Validate
 * builds settings for the signal on the stimulus or masking channel and accepts it only if the
 * validator keeps the same signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal sealed class SignalCalculator
    {
        private readonly IConfiguration _config;
        private readonly MeasurementSettings _ms;
        private readonly IAudioDevice _audiometer;
        private readonly List<Signal> _possibleSignals;
        private readonly bool _isTone;
        private readonly Channel _stimulusChannel;
        private readonly Channel _maskingChannel;

        internal SignalCalculator(bool isTone, IConfiguration config, MeasurementSettings ms, IAudioDevice audiometer, List<Signal> possibleSignals, Channel stimulusChannel, Channel maskingChannel)
        {
            _isTone = isTone;
            _config = config;
            _ms = ms;
            _maskingChannel = maskingChannel;
            _stimulusChannel = stimulusChannel;
            _audiometer = audiometer;
            _possibleSignals = possibleSignals;
        }

        internal Signal GetNextStimulus(Signal signal)
        {
            // This ends the search once every offered signal has been removed as failing, or at
            // once on an empty list.
            if (!_possibleSignals.Any())
            {
                throw new Exception("No stimulus signals found");
            }

            var next = GetNextEnumValue(signal, _isTone);

            if (!_possibleSignals.Contains(next))
            {
                return GetNextStimulus(next);
            }

            // Tone signals are not validated here, so any offered tone signal is returned as it
            // is.
            if (_isTone)
            {
                return next;
            }

            var validationOk = ValidateAsStimulus(next);
            if (validationOk)
            {
                return next;
            }

            _possibleSignals.Remove(next);
            return GetNextStimulus(next);
        }

        internal bool ValidateAsStimulus(Signal signal)
        {
            return Validate(signal, true);
        }

        internal bool ValidateAsMasking(Signal signal)
        {
            return Validate(signal, false);
        }

        internal bool ValidateStimLock()
        {
            // This is built with TM.Undefined instead of the tone or speech mode used by Validate.
            var calculator = new MeasurementSettingsCalculator(_config, TM.Undefined, _audiometer);
            var validator = new MeasurementSettingsValidatorT2(_audiometer.GetCustomCorrector(), true);
            var existing = calculator.GetStimLockMeasurementSettings(null);

            var validationResult = validator.Validate(_ms, existing);

            if (validationResult.TransducerErrors.Any())
            {
                return false;
            }

            var msStimLock = validationResult.FullMs.StimLock;
            var autoStimLock = existing.StimLock;

            // The result is true when both lock values are null or both hold the same value,
            // meaning validation left the automatic stimulus lock unchanged.
            return msStimLock == autoStimLock
                   && msStimLock.HasValue == autoStimLock.HasValue;
        }

        private bool Validate(Signal signal, bool useStimulusChannel)
        {
            var mode = _isTone ? TM.PureTone : TM.Speech;
            var channel = useStimulusChannel ? _stimulusChannel : _maskingChannel;
            var calculator = new MeasurementSettingsCalculator(_config, mode, _audiometer);
            var validator = new MeasurementSettingsValidatorT2(_audiometer.GetCustomCorrector(), true);

            var existing = calculator.GetFrom(signal, channel);

            var validationResult = validator.Validate(_ms, existing);

            if (validationResult.TransducerErrors.Any())
            {
                return false;
            }

            var theSignal = MeasurementSettingsHelper.GetValueSignal(validationResult.FullMs, channel);

            // This fails if the validator replaced the signal on that channel in FullMs.
            return signal == theSignal;
        }

        private static Signal GetNextEnumValue(Signal current, bool isTone)
        {
            if (isTone)
            {
                return GetNextEnumValueTone(current);
            }

            return GetNextEnumValueSpeech(current);
        }

        /// <summary>
        /// The cycle is ToneMono, ToneStereo, ToneInPhase, then back. Any other value falls to the
        /// default, so in tone mode a speech value such as SpeechNoise yields ToneMono.
        /// </summary>
        private static Signal GetNextEnumValueTone(Signal current)
        {
            switch (current)
            {
                case Signal.ToneMono:
                    return Signal.ToneStereo;
                case Signal.ToneStereo:
                    return Signal.ToneInPhase;
                case Signal.ToneInPhase:
                default:
                    return Signal.ToneMono;
            }
        }

        /// <summary>
        /// The cycle is SpeechComposite, SpeechNoise, SpeechSpeech, then back; any other value,
        /// tone values included, starts at SpeechComposite.
        /// </summary>
        private static Signal GetNextEnumValueSpeech(Signal current)
        {
            switch (current)
            {
                case Signal.SpeechComposite:
                    return Signal.SpeechNoise;
                case Signal.SpeechNoise:
                    return Signal.SpeechSpeech;
                case Signal.SpeechSpeech:
                default:
                    return Signal.SpeechComposite;
            }
        }
    }
}
