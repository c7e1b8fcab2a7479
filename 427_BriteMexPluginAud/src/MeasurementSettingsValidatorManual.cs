/*
 * Validator for manual operation, in which loud play is always allowed. Before the standard
 * corrections, the pre-validation hook forces the signal types and output transducers, a level
 * step of 50, standard frequency resolution, and all intercom talk paths off. After the
 * corrections, channel 2, its reverse flag and the stimulus lock are switched off when masking is
 * on with binaural output. Each forced value that differs from the original is also copied into
 * the delta argument, which is the caller's request object.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public sealed class MeasurementSettingsValidatorManual : MeasurementSettingsValidator
    {
		/// <summary>
		/// Uses the base default of accepting no transducers.
		/// </summary>
		public MeasurementSettingsValidatorManual(ICustomCorrector customCorrector)
            : base(customCorrector)
        {
        }

        protected override bool AlwaysAllowLoudPlay()
        {
            return true;
        }

        protected override void ExtraPreValidation(MeasurementSettings mergedSettings,
            MeasurementSettings oldSettings, MeasurementSettings deltaSettings)
        {
            // In speech mode, SignalType1 is kept only if it is one of the three listed types, and
            // SignalType2 is always set to DISCOMFORT. Every other mode is forced to PURE_TONE on
            // channel 1 with channel 2 switched off.
            if (mergedSettings.MeasCond.TestMode == AudiometerTestMode.Speech)
            {
                //There are 3 speech signal types and no possibility to be unchecked.
                //If none of them are checked, check phonemic pb and earphone signal. 
                if ( mergedSettings.MeasCond.SignalType1 != TSignalType.WORD_RECOGNITION				&&
					mergedSettings.MeasCond.SignalType1 != TSignalType.SPEECH_DISCOMFORT_MASKED     &&
					mergedSettings.MeasCond.SignalType1 != TSignalType.NORMAL_RECEIVER_CONFIGURATION)
                {
                    mergedSettings.MeasCond.SignalType1 = 
						TSignalType.OPEN_SET_PHONEMIC_BALANCE;
                }
                mergedSettings.MeasCond.SignalType2 = TSignalType.DISCOMFORT;
            }
            else
            {
                mergedSettings.MeasCond.SignalType1 = TSignalType.PURE_TONE;
                mergedSettings.MeasCond.SignalType2 = TSignalType.SWITCH_OFF;
            }

            // For non-speech air conduction with binaural output, channel 1 is moved onto a single
            // ear taken from the original settings: Left stays Left, and any other original side
            // becomes Right.
            if (mergedSettings.MeasCond.TestMode != AudiometerTestMode.Speech &&
                MeasCondHelper.IsAir(mergedSettings.MeasCond) && 
                MeasCondHelper.IsBinaural(mergedSettings.MeasCond))
            {
                var existingEarState = MeasCondHelper.GetSide(oldSettings.MeasCond);
                if(existingEarState != EarStates.Left)
                {
                    existingEarState = EarStates.Right;
                }

                mergedSettings.MeasCond.SignalOutput1 = MeasCondHelper.ChangeToSide(
                    mergedSettings.MeasCond.SignalOutput1.Value, existingEarState);
            }

            // SignalOutput1, and SignalOutput2 when output 1 is bone, must have values here, since
            // Value is read without a check. With bone on channel 1, an air output on channel 2 is
            // kept; otherwise channel 2 becomes TDH output on the opposite ear.
            if (MeasCondHelper.IsBone(mergedSettings.MeasCond.SignalOutput1.Value))
            {
                if (!MeasCondHelper.IsAir(mergedSettings.MeasCond.SignalOutput2.Value))
                {
                    mergedSettings.MeasCond.SignalOutput2 = MeasCondHelper.ChangeToSide(
                        TSignalOutput.TDH_OUTPUT,
                        MeasCondHelper.GetOtherSide(mergedSettings.MeasCond.SignalOutput1.Value));
                }
            }
            else
            {
                // For non-bone channel 1, channel 2 mirrors it: the same output on the other ear.
                // For example, a left-ear output on channel 1 gives that output on the right ear
                // for channel 2.
                mergedSettings.MeasCond.SignalOutput2 = MeasCondHelper.ChangeToSide(
                    mergedSettings.MeasCond.SignalOutput1.Value,
                    MeasCondHelper.GetOtherSide(mergedSettings.MeasCond.SignalOutput1.Value));
            }

            // Fixed at 50, whatever the request asked for.
            mergedSettings.LevelStep = 50;

			mergedSettings.FrequencyResolution = FrequencyResolution.Standard;
            mergedSettings.InterCom.TalkbackOn = false;
            mergedSettings.InterCom.TalkForwardOn = false;
            mergedSettings.InterCom.TalkToAssistantOn = false;

            // Only values that end up different from the original settings are written into the
            // delta.
            if (mergedSettings.MeasCond.SignalType1 != oldSettings.MeasCond.SignalType1)
            {
                deltaSettings.MeasCond.SignalType1 = mergedSettings.MeasCond.SignalType1;
            }

            if (mergedSettings.MeasCond.SignalType2 != oldSettings.MeasCond.SignalType2)
            {
                deltaSettings.MeasCond.SignalType2 = mergedSettings.MeasCond.SignalType2;
            }

            if (mergedSettings.MeasCond.SignalOutput1 != oldSettings.MeasCond.SignalOutput1)
            {
                deltaSettings.MeasCond.SignalOutput1 = mergedSettings.MeasCond.SignalOutput1;
            }

            if (mergedSettings.MeasCond.SignalOutput2 != oldSettings.MeasCond.SignalOutput2)
            {
                deltaSettings.MeasCond.SignalOutput2 = mergedSettings.MeasCond.SignalOutput2;
            }

            if (mergedSettings.LevelStep != oldSettings.LevelStep)
            {
                deltaSettings.LevelStep = mergedSettings.LevelStep;
            }

            if (mergedSettings.FrequencyResolution != oldSettings.FrequencyResolution)
            {
                deltaSettings.FrequencyResolution = mergedSettings.FrequencyResolution;
            }

            if (mergedSettings.InterCom.TalkbackOn != oldSettings.InterCom.TalkbackOn)
            {
                deltaSettings.InterCom.TalkbackOn = mergedSettings.InterCom.TalkbackOn;
            }
            if (mergedSettings.InterCom.TalkForwardOn != oldSettings.InterCom.TalkForwardOn)
            {
                deltaSettings.InterCom.TalkForwardOn = mergedSettings.InterCom.TalkForwardOn;
            }
            if (mergedSettings.InterCom.TalkToAssistantOn != oldSettings.InterCom.TalkToAssistantOn)
            {
                deltaSettings.InterCom.TalkToAssistantOn = mergedSettings.InterCom.TalkToAssistantOn;
            }
        }

        /// <summary>
        /// Runs before the base validator computes its deltas, so the flags cleared here also
        /// appear in the returned delta.
        /// </summary>
        protected override void ExtraPostValidation(MeasurementSettings mergedSettings,
            MeasurementSettings oldSettings, MeasurementSettings deltaSettings)
        {
            if (MeasCondHelper.IsMaskingOn(mergedSettings) &&
                MeasCondHelper.IsBinaural(mergedSettings.MeasCond))
            {
                // The chained assignment sets all three flags to false.
                mergedSettings.Channel2Reverse =
                    mergedSettings.StimLock = mergedSettings.Channel2On = false;
            }

            // As in the pre hook, only flags that now differ from the original are copied into the
            // caller's request.
            if (mergedSettings.Channel2On != oldSettings.Channel2On)
            {
                deltaSettings.Channel2On = mergedSettings.Channel2On;
            }

            if (mergedSettings.Channel2Reverse != oldSettings.Channel2Reverse)
            {
                deltaSettings.Channel2Reverse = mergedSettings.Channel2Reverse;
            }

            if (mergedSettings.StimLock != oldSettings.StimLock)
            {
                deltaSettings.StimLock = mergedSettings.StimLock;
            }
        }
    }
}
