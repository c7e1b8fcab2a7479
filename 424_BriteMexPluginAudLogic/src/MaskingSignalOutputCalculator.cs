/*
 * Chooses the output that carries masking for one measurement condition, and it does so only for
 * the AC33, AC40, DGAudioMouse2 and SKSlush audiometers. For any other audiometer it returns null.
 * A base output is picked first from the stimulus routing, the stimulus transducer and the
 * configured masking transducers. If the MeasCond has a SignalOutput2, that base output is then
 * moved to SignalOutput2's side. GetFromEnums is the static table that maps a stimulus transducer
 * and the masking settings to an output.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    internal sealed class MaskingSignalOutputCalculator
    {
        private readonly IConfiguration _config;
        private readonly MeasCond _measCond;

        internal MaskingSignalOutputCalculator(IConfiguration config, MeasCond measCond)
        {
            _config = config;
            _measCond = measCond;
        }

        internal TSignalOutput? GetMaskingSignalOutput(TransducerSelection stimTransducer,
                                                       RoutingSelection stimRouting)
        {
            // For any audiometer not listed, the caller gets null rather than an output.
            if (_config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.AC33 &&
                _config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.AC40 &&
                _config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.DGAudioMouse2 &&
                _config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.SKSlush)
                return null;

            TSignalOutput signalOutput1 = GetFirstAttempt(stimTransducer, stimRouting);

            return GetSecondAttempt(signalOutput1);
        }

        private TSignalOutput GetFirstAttempt(TransducerSelection stimTransducer, RoutingSelection stimRouting)
        {
            // Routing other than Front always goes through the table. Front routing goes through
            // it only when the front/back speaker is enabled, the current mode is TM2 and the
            // stimulus is Sound. Example: Front, enabled, TM2, Sound with SF masking HDA_300 gives
            // soHighHeadphone2.
            if (stimRouting != RoutingSelection.Front ||
                (_config.PluginConfiguration.UseFrontBackSpeaker &&
                  _config.RuntimeState.CurrentTM == TM.TM2 &&
                  stimTransducer == TransducerSelection.Sound))
            {
                return GetFromEnums(
                    stimTransducer,
                    _config.GeneralMeasurementSettings.MeasurementSelection.MaskingChannel.ACMaskingTransducer,
                    _config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.T2ACTransducer,
                    _config.GeneralMeasurementSettings.MeasurementSelection.MaskingChannel.SFMaskingTransducer);
            }
            // Every other Front-routed case masks on the plain headphone.
            return TSignalOutput.soHeadphone;
        }

        private TSignalOutput GetSecondAttempt(TSignalOutput firstAttempt)
        {
            // SignalOutput2's side decides the masking ear. Without it the first attempt is
            // returned unchanged.
            if (_measCond.SignalOutput2.HasValue)
            {
                EarStates maskingEar = _measCond.SignalOutput2.Value.GetSide();

                return firstAttempt.ChangeToSide(maskingEar);
            }

            return firstAttempt;
        }

        internal static TSignalOutput GetFromEnums(TransducerSelection stimulusTransducer,
                                                   TransducerGroup acMaskingTransducer,
                                                   TransducerSelection t2AcTransducer,
                                                   TransducerSelection sfMaskingTransducer)
        {
            switch (stimulusTransducer)
            {
                // Each of the three headphone/insert stimuli maps in the same way. Masking group
                // HDA_200 gives that stimulus's own headphone variant (1, 2 or 4), ER3A gives the
                // insert, and any other group gives soBoneHighHead.
                case TransducerSelection.HDA_200:
                    if (acMaskingTransducer == TransducerGroup.HDA_200)
                    {
                        return TSignalOutput.soHighHeadphone1;
                    }
                    if (acMaskingTransducer == TransducerGroup.ER3A)
                    {
                        return TSignalOutput.soInsert;
                    }
                    return TSignalOutput.soBoneHighHead;

                case TransducerSelection.HDA_300:
                    if (acMaskingTransducer == TransducerGroup.HDA_200)
                    {
                        return TSignalOutput.soHighHeadphone2;
                    }
                    if (acMaskingTransducer == TransducerGroup.ER3A)
                    {
                        return TSignalOutput.soInsert;
                    }
                    return TSignalOutput.soBoneHighHead;

                case TransducerSelection.ER3A:
                    if (acMaskingTransducer == TransducerGroup.HDA_200)
                    {
                        return TSignalOutput.soHighHeadphone4;
                    }
                    if (acMaskingTransducer == TransducerGroup.ER3A)
                    {
                        return TSignalOutput.soInsert;
                    }
                    return TSignalOutput.soBoneHighHead;

                // Only the T2 AC transducer matters here: HDA_200 gives soHighHeadphone1, and any
                // other value gives soHighHeadphone2.
                case TransducerSelection.Vibration:
                    if (t2AcTransducer == TransducerSelection.HDA_200)
                    {
                        return TSignalOutput.soHighHeadphone1;
                    }
                    return TSignalOutput.soHighHeadphone2;

                // Only the SF masking transducer matters here: HDA_200 and HDA_300 pick headphones
                // 1 and 2, and anything else falls back to the insert.
                case TransducerSelection.Sound:
                    if (sfMaskingTransducer == TransducerSelection.HDA_200)
                    {
                        return TSignalOutput.soHighHeadphone1;
                    }
                    if (sfMaskingTransducer == TransducerSelection.HDA_300)
                    {
                        return TSignalOutput.soHighHeadphone2;
                    }
                    return TSignalOutput.soInsert;
            }
            // Any TransducerSelection value without a case above throws, so a new stimulus
            // transducer needs its own mapping.
            throw new ArgumentOutOfRangeException("Unknown TransducerSelection: " + stimulusTransducer);
        }
    }
}
