/*
 * Validates a requested settings change by merging it onto the current settings, running a fixed
 * sequence of corrections on the merged copy, and returning the corrected settings with a delta of
 * what to apply. Later corrections see the results of earlier ones, so their order matters. A
 * serious transducer error stops the run before most corrections. Subclasses adjust the run
 * through ExtraPreValidation, ExtraPostValidation and AlwaysAllowLoudPlay.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public class MeasurementSettingsValidator
    {
        readonly ICustomCorrector _customCorrector;
        /// <summary>
        /// Read once from the custom corrector in the constructor and reused for every validation.
        /// </summary>
        protected readonly IHasDeviceInfo DevInfo;
        readonly bool _acceptNoTransducers;

        /// <summary>
        /// The corrector must not be null, since the constructor calls it at once.
        /// </summary>
        public MeasurementSettingsValidator(ICustomCorrector customCorrector, bool acceptNoTransducers = true)
        {
            _customCorrector = customCorrector;
            DevInfo = _customCorrector.GetDeviceInfo();
            _acceptNoTransducers = acceptNoTransducers;
        }

        public MeasurementSettingsValidationResult Validate(
            MeasurementSettings orgMs, MeasurementSettings newMs)
        {
            var mergedSettings = MeasurementSettingsMerger.CreateMergedMeasurementSettings(orgMs, newMs);
            // Snapshot of the merged settings before any correction, used at the end to measure
            // what the corrections changed.
            var oldMsCopy = new MeasurementSettings(mergedSettings);

            // The hook receives newMs as its delta argument, so an override can write forced
            // values back into the caller's request object.
            ExtraPreValidation(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectMultiSpeakerSaveAs(mergedSettings);

            var transducerErrors = _customCorrector.CorrectTransducers(
                mergedSettings, orgMs, newMs, _acceptNoTransducers);

            // Any serious error ends validation with no full or delta settings. The returned list
            // still holds every error, serious or not.
            if (transducerErrors.Where(e => e.IsSerious).Count() > 0)
            {
                return new MeasurementSettingsValidationResult(null, null, newMs, 
                    transducerErrors);
            }

            MeasurementSettingsCorrector.CorrectAuxParms(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectLeftRightShift(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectMasking(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectTransducers(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectTransducerTypes(
                mergedSettings, orgMs, newMs, DevInfo);

            MeasurementSettingsCorrector.CorrectChannelOnAllowed(mergedSettings);

            var allowLoudPlay = AlwaysAllowLoudPlay();

            _customCorrector.CorrectMaxLevels(mergedSettings, allowLoudPlay);

            MeasurementSettingsCorrector.CorrectSoundSource(mergedSettings, orgMs, newMs);

            _customCorrector.CorrectFrequencyRange(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectFreqAndLevel(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectUncorrelatedNoise(
                mergedSettings, orgMs, newMs, DevInfo);

            MeasurementSettingsCorrector.CorrectSisiCounters(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectMonitorSpeaker(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectAllowToneStimulus(mergedSettings, newMs);

            MeasurementSettingsCorrector.CorrectNoiseType(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectPulsingDurations(mergedSettings, orgMs, newMs, DevInfo);

            MeasurementSettingsCorrector.CorrectStimulusDuration(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.UpdateStreamingLevels(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.UpdateWhiteNoiseMasking(mergedSettings, newMs);

            MeasurementSettingsCorrector.CorrectMeasurementState(mergedSettings, orgMs, newMs);

            MeasurementSettingsCorrector.CorrectLastModifiedChannel(mergedSettings, orgMs, newMs);

            ExtraPostValidation(mergedSettings, orgMs, newMs);

            // The difference between the corrected settings and the original; the score, SNR and
            // soundcard corrections below consult it.
            var deltaMs = DeltaHandler.CreateDeltaMeasurementSettings(
                    mergedSettings, orgMs);

            MeasurementSettingsCorrector.CorrectScoreCounters(
                mergedSettings, orgMs, deltaMs);

            MeasurementSettingsCorrector.CorrectSnrValue(
                mergedSettings, orgMs, deltaMs);

            MeasurementSettingsCorrector.CorrectSoundcardMode(
                mergedSettings, orgMs, deltaMs);

            // Captures every change since the merge, including those made by the three corrections
            // just above, which the first delta may lack.
            var deltaNewMs = DeltaHandler.CreateDeltaMeasurementSettings(
                    mergedSettings, oldMsCopy);

            // Laying the second delta over the first gives one delta covering both the request and
            // every correction.
            var deltaMs2 = MeasurementSettingsMerger.CreateMergedMeasurementSettings(
                deltaMs, deltaNewMs);

            return new MeasurementSettingsValidationResult(
                mergedSettings, deltaMs2, newMs, transducerErrors);
        }

        /// <summary>
        /// The result is passed to CorrectMaxLevels; the base validator never allows loud play.
        /// </summary>
        protected virtual bool AlwaysAllowLoudPlay()
        {
            return false;
        }

        protected virtual void ExtraPreValidation(MeasurementSettings mergedMs,
            MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            // Do nothing.
        }

        protected virtual void ExtraPostValidation(MeasurementSettings mergedMs, 
            MeasurementSettings orgMs, MeasurementSettings deltaMs)
        {
            // Do nothing.
        }
    }
}
