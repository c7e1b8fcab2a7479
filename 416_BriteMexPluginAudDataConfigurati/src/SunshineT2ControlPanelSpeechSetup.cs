/*
 * Gives the Sunshine T2 control panel its default speech setup. It fills the selectable stimulus
 * and masking transducers, the noise signal types and the five speech tests, and leaves no tone
 * tests. Cycling of routing, signal type and tests is switched off without triggering its usual
 * side effects. Binaural selection stays available.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class SunshineT2ControlPanelSpeechSetup : EasyControlPanelBaseSetup
    {
        protected override void SetToDefault()
        {
            // Each list is cleared before filling, so calling this again yields the same content
            // instead of duplicates.
            SelectableStimulusTransducers.Clear();
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.Phone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.InsertPhone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.BoneConductor);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundField);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundFieldAided1);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundFieldAided2);

            SelectableMaskingTransducers.Clear();
            SelectableMaskingTransducers.Add(TransducerSelection.InsertPhone);
            SelectableMaskingTransducers.Add(TransducerSelection.Phone);
            SelectableMaskingTransducers.Add(TransducerSelection.SoundField);


            SelectableSignalTypes.Clear();
            SelectableSignalTypes.Add(Signal.USSISpeechSpectrum);
            SelectableSignalTypes.Add(Signal.ICRA);
            SelectableSignalTypes.Add(Signal.Music);


            // No tone tests are offered on the speech panel.
            SelectableToneTests.Clear();

            SelectableSpeechTests.Clear();
            SelectableSpeechTests.Add(SpeechMeasurementType.Word);
            SelectableSpeechTests.Add(SpeechMeasurementType.SpeechInNoise);
            SelectableSpeechTests.Add(SpeechMeasurementType.UluPhrase);
            SelectableSpeechTests.Add(SpeechMeasurementType.UluSentence);
            SelectableSpeechTests.Add(SpeechMeasurementType.UluSentenceInNoise);

            // Cycling is turned off through the variants without side effects. The lists filled
            // above then stay exactly as set here.
            SetCycleRoutingWithoutSideEffects(newValue: false);
            SetCycleSignalTypeWithoutSideEffects(newValue: false);
            SetCycleTestsWithoutSideEffects(newValue: false);

            // The side effects was done manually above, so we do not want them done automatically.
            // So we call the version with "WithoutSideEffects" above. 
            SelectableBinaural = true; 
        }

    }
}
