/*
 * Gives the Sunshine T2 control panel its default tone setup. It is built like the speech setup,
 * but offers tone signals, the Carhart and two Bekesy tone tests, and no speech tests. Masking is
 * limited to insert phone and phone, with no sound field. Cycling is switched off without side
 * effects, and binaural selection stays available.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class SunshineT2ControlPanelToneSetup : EasyControlPanelBaseSetup
    {
        protected override void SetToDefault()
        {
            SelectableStimulusTransducers.Clear();
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.Phone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.InsertPhone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.BoneConductor);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundField);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundFieldAided1);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundFieldAided2);

            // Unlike the speech setup, masking here cannot use the sound field.
            SelectableMaskingTransducers.Clear();
            SelectableMaskingTransducers.Add(TransducerSelection.InsertPhone);
            SelectableMaskingTransducers.Add(TransducerSelection.Phone);

            SelectableSignalTypes.Clear();
            SelectableSignalTypes.Add(Signal.Pulsed);
            SelectableSignalTypes.Add(Signal.Continous);
            SelectableSignalTypes.Add(Signal.Warble);

            SelectableToneTests.Clear();
            SelectableToneTests.Add(ToneMeasurementType.Carhart);
            SelectableToneTests.Add(ToneMeasurementType.BekEs);
            SelectableToneTests.Add(ToneMeasurementType.BekBk);

            // No speech tests are offered on the tone panel.
            SelectableSpeechTests.Clear();

            // Same order as the speech setup: the lists are filled before cycling is disabled,
            // through the variants that leave them untouched.
            SetCycleRoutingWithoutSideEffects(newValue: false);
            SetCycleSignalTypeWithoutSideEffects(newValue: false);
            SetCycleTestsWithoutSideEffects(newValue: false);

            // The side effects was done manually above, so we do not want them done automatically.
            // So we call the version with "WithoutSideEffects" above. 
            SelectableBinaural = true; 
        }

    }
}
