/*
 * Checks the transducers chosen in merged measurement settings against the device's transducer
 * status and the FullMasking and Infrasound licence features. Each check returns a list of
 * TransducerError entries and rewrites the settings in place to a working choice where one exists.
 * In the multi-speaker path, three speaker selections are checked in order: Selection1, Selection2
 * and TalkOver. If a failed selection cannot fall back to FFSpeaker1, multi-speaker is switched
 * off and the shared _continueMultiSpeakerValidation flag stops the remaining checks. In the
 * non-multi-speaker path, the left and right transducers are checked, and each unavailable one is
 * replaced by the first working transducer from a fixed fallback list.
 */
using System.Collections.Generic;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.License;

namespace BriteMex.Plugin.Aud
{
    public sealed class TransducerValidator
    {
        private readonly IHasDeviceInfo _devInfo;
        /// <summary>
        /// When true, a side with no usable fallback keeps its signal output, and the
        /// NoTransducersAreAvailable error carries false as its last argument instead of true.
        /// </summary>
        private readonly bool _acceptNoTransducers;
        /// <summary>
        /// This flag is only ever set to false, and nothing in the class sets it back to true, so
        /// once it trips, later calls on the same instance stop after Selection1.
        /// </summary>
        private bool _continueMultiSpeakerValidation = true;

        public TransducerValidator(IHasDeviceInfo devInfo, bool acceptNoTransducers)
        {
            _devInfo = devInfo;
            _acceptNoTransducers = acceptNoTransducers;
        }

        /// <summary>
        /// Returns only real errors, because NoError results are filtered out, so an empty list
        /// means every checked selection passed. Each result made by this path passes true as the
        /// fourth constructor argument.
        /// </summary>
        public List<TransducerError> ValidateMultiSpeaker(MeasurementSettings mergedMs)
        {
            var result = new List<TransducerError>();
            // With multi-speaker off, nothing is checked and nothing in the settings is changed.
            if (!mergedMs.MeasCond.UseMultiSpeaker.Value)
            {
                return result;
            }

            // Selection1 is checked first. Its check can reset the settings or clear the stop flag
            // before Selection2 and TalkOver are looked at.
            var error = ValidateMultiSpeaker(mergedMs, mergedMs.MeasCond.SpeakerSelection1.Value, SpeakerSelectionChoice.Selection1);
            if (error.Status != TransducerErrorStatus.NoError)
            {
                result.Add(error);
            }

            // A failure that switched off multi-speaker makes the later selections irrelevant, so
            // the method returns here.
            if (!_continueMultiSpeakerValidation)
            {
                return result;
            }

            error = ValidateMultiSpeaker(mergedMs, mergedMs.MeasCond.SpeakerSelection2.Value, SpeakerSelectionChoice.Selection2);
            if (error.Status != TransducerErrorStatus.NoError)
            {
                result.Add(error);
            }

            if (!_continueMultiSpeakerValidation)
            {
                return result;
            }

            error = ValidateMultiSpeaker(mergedMs, mergedMs.MeasCond.SpeakerSelectionTalkOver.Value, SpeakerSelectionChoice.SelectionTalkOver);
            if (error.Status != TransducerErrorStatus.NoError)
            {
                result.Add(error);
            }

            return result;
        }

        /// <summary>
        /// Checks one speaker selection, repairs the settings where it can, and reports the result
        /// as one TransducerError.
        /// </summary>
        private TransducerError ValidateMultiSpeaker(MeasurementSettings mergedMs, SpeakerSelection speakerSelection, SpeakerSelectionChoice choice)
        {
            Transducers problemTransducer = Transducers.None;

            // Each selection bit maps to one free-field speaker. When several selected speakers
            // fail, the last one in the order FFSpeaker1 to FFSpeaker5 is reported. For example,
            // FrontLeft|Socket3 with both speakers down reports FFSpeaker3.
            if ((speakerSelection & SpeakerSelection.FrontLeft) == SpeakerSelection.FrontLeft)
            {
                if (_devInfo.GetTransducerInfo(Transducers.FFSpeaker1).Status != TransducerStatus.OK)
                {
                    problemTransducer = Transducers.FFSpeaker1;
                }
            }

            if ((speakerSelection & SpeakerSelection.FrontRight) == SpeakerSelection.FrontRight)
            {
                if (_devInfo.GetTransducerInfo(Transducers.FFSpeaker2).Status != TransducerStatus.OK)
                {
                    problemTransducer = Transducers.FFSpeaker2;
                }
            }

            if ((speakerSelection & SpeakerSelection.Socket3) == SpeakerSelection.Socket3)
            {
                if (_devInfo.GetTransducerInfo(Transducers.FFSpeaker3).Status != TransducerStatus.OK)
                {
                    problemTransducer = Transducers.FFSpeaker3;
                }
            }

            if ((speakerSelection & SpeakerSelection.Socket4) == SpeakerSelection.Socket4)
            {
                if (_devInfo.GetTransducerInfo(Transducers.FFSpeaker4).Status != TransducerStatus.OK)
                {
                    problemTransducer = Transducers.FFSpeaker4;
                }
            }

            if ((speakerSelection & SpeakerSelection.Socket5) == SpeakerSelection.Socket5)
            {
                if (_devInfo.GetTransducerInfo(Transducers.FFSpeaker5).Status != TransducerStatus.OK)
                {
                    problemTransducer = Transducers.FFSpeaker5;
                }
            }

            // In soundcard mode, Selection1 and Selection2 must not share a speaker. For example,
            // Selection1 = FrontLeft|FrontRight and Selection2 = FrontRight overlap, so the two
            // are reset to FrontLeft and FrontRight. This reset happens whether or not a speaker
            // failed.
            if (choice == SpeakerSelectionChoice.Selection2)
            {
                if (mergedMs.SoundcardMode.Value)
                {
                    if ((mergedMs.MeasCond.SpeakerSelection1.Value & mergedMs.MeasCond.SpeakerSelection2.Value) != 0)
                    {
                        mergedMs.MeasCond.SpeakerSelection1 = SpeakerSelection.FrontLeft;
                        mergedMs.MeasCond.SpeakerSelection2 = SpeakerSelection.FrontRight;
                    }
                }
            }
            // A null feature answer counts as disabled. Unlike the non-multi-speaker check, this
            // check needs both features no matter which speakers are selected.
            var isFullMaskingFeatureEnabled = FeatureLicenseControl.Instance.IsFeatureEnabled(ControledFeatures.FullMasking) ?? false;
            var isInfFeatureEnabled = FeatureLicenseControl.Instance.IsFeatureEnabled(ControledFeatures.Infrasound) ?? false;
            var infFeatureMissing = !(isFullMaskingFeatureEnabled && isInfFeatureEnabled);

            // Success needs both conditions: no failed speaker, and both features present.
            if ((problemTransducer == Transducers.None) && (!infFeatureMissing))
            {
                return new TransducerError(TransducerErrorStatus.NoError, null, null, true, false);
            }

            // If FFSpeaker1 still works and the features are present, only the checked selection
            // is narrowed to FrontLeft. Otherwise, the whole multi-speaker mode is turned off.
            if ((_devInfo.GetTransducerInfo(Transducers.FFSpeaker1).Status == TransducerStatus.OK) && (!infFeatureMissing))
            {
                switch (choice)
                {
                    case SpeakerSelectionChoice.Selection1:
                        mergedMs.MeasCond.SpeakerSelection1 = SpeakerSelection.FrontLeft;
                        break;
                    case SpeakerSelectionChoice.Selection2:
                        mergedMs.MeasCond.SpeakerSelection2 = SpeakerSelection.FrontLeft;
                        break;
                    default:
                        mergedMs.MeasCond.SpeakerSelectionTalkOver = SpeakerSelection.FrontLeft;
                        break;
                }
            }
            else
            {
                mergedMs.MeasCond.UseMultiSpeaker = false;
                _continueMultiSpeakerValidation = false;
            }

            // Once multi-speaker is off, the reported status is NoTransducersAreAvailable with no
            // transducer named. This also happens when the cause was only a missing feature.
            if (!_continueMultiSpeakerValidation)
            {
                return new TransducerError(TransducerErrorStatus.NoTransducersAreAvailable, null, null, true, false);
            }

            return new TransducerError(TransducerErrorStatus.TransducerXisNotAvailable, problemTransducer, null, true, false);
        }

        /// <summary>
        /// Element 0 from GetTransducers is checked as the left side and element 1 as the right
        /// side. Each side that fails adds its own error.
        /// </summary>
        public List<TransducerError> ValidateNonMultiSpeaker(MeasurementSettings mergedMs)
        {
            var result = new List<TransducerError>();
            Transducers[] transducers = MeasurementSettingsCorrector.GetTransducers(mergedMs);
            TransducerError error = ValidateNonMultiSpeaker(mergedMs, transducers[0], true);
            if (error.Status != TransducerErrorStatus.NoError)
            {
                result.Add(error);
            }

            error = ValidateNonMultiSpeaker(mergedMs, transducers[1], false);
            if (error.Status != TransducerErrorStatus.NoError)
            {
                result.Add(error);
            }

            return result;
        }

        private TransducerError ValidateNonMultiSpeaker(MeasurementSettings mergedMs, Transducers transducer, bool useLeft)
        {
            // Only the free-field speakers need the licence features; a missing feature on any
            // other transducer does not matter.
            bool isInfTransducer = (transducer == Transducers.FFSpeaker1) || (transducer == Transducers.FFSpeaker2) || (transducer == Transducers.FFSpeaker3) || (transducer == Transducers.FFSpeaker4) || (transducer == Transducers.FFSpeaker5);
            var isFullMaskingFeatureEnabled = FeatureLicenseControl.Instance.IsFeatureEnabled(ControledFeatures.FullMasking) ?? false;
            var isInfFeatureEnabled = FeatureLicenseControl.Instance.IsFeatureEnabled(ControledFeatures.Infrasound) ?? false;
            var infFeatureMissing = isInfTransducer && !(isFullMaskingFeatureEnabled && isInfFeatureEnabled);
            // Transducers.None means that side is unused, so it passes without a device lookup.
            if ((transducer == Transducers.None)
                || ((_devInfo.GetTransducerInfo(transducer).Status == TransducerStatus.OK) && (!infFeatureMissing)))
            {
                return new TransducerError(TransducerErrorStatus.NoError, null, null, false, false);
            }

            // Looks for a replacement, which also rewrites the side's signal output. The error
            // names both the failed transducer and the chosen replacement.
            Transducers newTransducer = GetToTransducer_SetSignalOutput(useLeft, mergedMs);
            if (newTransducer == Transducers.Unknown)
            {
                return new TransducerError(TransducerErrorStatus.NoTransducersAreAvailable, null, null, false, !_acceptNoTransducers);
            }
            else
            {
                return new TransducerError(TransducerErrorStatus.TransducerXisNotAvailable, transducer, newTransducer, false, false);
            }
        }

        /// <summary>
        /// Tries candidates in this fixed order: headphones, inserts, side speaker, FFSpeaker1,
        /// forehead bone conductor, mastoid bone conductor. The first one with status OK wins, and
        /// its output is written for the side given by useLeft. Only the headphone candidate is
        /// queried without a HasTransducerInfo check first.
        /// </summary>
        private Transducers GetToTransducer_SetSignalOutput(bool useLeft, MeasurementSettings mergedSettings)
        {
            // The side-specific candidates follow useLeft; for example, useLeft = false tries
            // HeadphonesRight.
            Transducers toTransducer = useLeft ? Transducers.HeadphonesLeft : Transducers.HeadphonesRight;
            if (_devInfo.GetTransducerInfo(toTransducer).Status == TransducerStatus.OK)
            {
                mergedSettings.MeasCond.SetSignalOutput(useLeft, TSignalOutput.HeadphonesLeft, TSignalOutput.HeadphonesRight);
                return toTransducer;
            }

            toTransducer = useLeft ? Transducers.InsertLeft : Transducers.InsertRight;
            if (_devInfo.HasTransducerInfo(toTransducer) && _devInfo.GetTransducerInfo(toTransducer).Status == TransducerStatus.OK)
            {
                mergedSettings.MeasCond.SetSignalOutput(useLeft, TSignalOutput.InsertLeft, TSignalOutput.InsertRight);
                return toTransducer;
            }

            toTransducer = useLeft ? Transducers.SpeakerLeft : Transducers.SpeakerRight;
            if (_devInfo.HasTransducerInfo(toTransducer) && _devInfo.GetTransducerInfo(toTransducer).Status == TransducerStatus.OK)
            {
                mergedSettings.MeasCond.SetSignalOutput(useLeft, TSignalOutput.Speaker1Left, TSignalOutput.Speaker1Right);
                return toTransducer;
            }

            // FFSpeaker1 and the bone conductors serve both sides, so the same output value is
            // passed for left and right.
            toTransducer = Transducers.FFSpeaker1;
            if (_devInfo.HasTransducerInfo(toTransducer) && _devInfo.GetTransducerInfo(toTransducer).Status == TransducerStatus.OK)
            {
                mergedSettings.MeasCond.SetSignalOutput(useLeft, TSignalOutput.Socket1, TSignalOutput.Socket1);
                return toTransducer;
            }

            // For a bone conductor, the placement is written to BoneConductorSelection as well as
            // to the signal output.
            toTransducer = Transducers.BCForehead;
            if (_devInfo.HasTransducerInfo(toTransducer) && _devInfo.GetTransducerInfo(toTransducer).Status == TransducerStatus.OK)
            {
                mergedSettings.MeasCond.BoneConductorSelection = BoneConductorSelection.Forehead;
                mergedSettings.MeasCond.SetSignalOutput(useLeft, TSignalOutput.BoneConductor, TSignalOutput.BoneConductor);
                return toTransducer;
            }

            toTransducer = Transducers.BCMastoid;
            if (_devInfo.HasTransducerInfo(toTransducer) && _devInfo.GetTransducerInfo(toTransducer).Status == TransducerStatus.OK)
            {
                mergedSettings.MeasCond.BoneConductorSelection = BoneConductorSelection.Mastoid;
                mergedSettings.MeasCond.SetSignalOutput(useLeft, TSignalOutput.BoneConductor, TSignalOutput.BoneConductor);
                return toTransducer;
            }

            // When nothing works, the output is set to Unknown unless empty transducers are
            // accepted. Either way, Unknown is returned to mark the failure.
            if (!_acceptNoTransducers)
            {
                mergedSettings.MeasCond.SetSignalOutput(useLeft, TSignalOutput.Unknown, TSignalOutput.Unknown);
            }

            return Transducers.Unknown;
        }
    }
}
