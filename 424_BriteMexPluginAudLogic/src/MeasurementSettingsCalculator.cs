/*
 * Turns single user actions (a routing, transducer, signal, stimulus-lock or continuous-tone
 * change) into change sets for the audiometer, shaped by the active test modality. Each public
 * method starts an empty MeasurementSettings and hands it to MeasurementSettingsHelper calls,
 * which record the changes. For some modalities one action is applied to both ears. A null return
 * means the action is refused for the modality. The configuration, active modality and device are
 * fixed at construction, so a modality switch needs a new instance.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.LowLevelUtility;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// This class is a central point for creating measurement settings
    /// from a particular point in the ui. Therefore all logic resulting
    /// from a user action that should result in new measurement settings
    /// (thus a measurement restart) should pass through this class. 
    /// </summary>
    public sealed class MeasurementSettingsCalculator
    {
        private readonly IConfiguration _config;
        private readonly TM _activeTm;
        private readonly IAudioDevice _audiometer;



        public MeasurementSettingsCalculator(IConfiguration config, TM activeTm, IAudioDevice audiometer)
        {
            _config = config;
            _activeTm = activeTm;
            _audiometer = audiometer;
        }



        /// <summary>
        /// For ABLB, DichoticDigits and DLI the two ears get opposite routings on opposite
        /// channels. For example, Monaural on Left gives Left Monaural and Right Contralateral.
        /// Binaural is refused there. Any routing other than Monaural maps to Monaural for the
        /// second ear, and any channel other than Left maps to Left.
        /// </summary>
        public MeasurementSettings GetFrom(RoutingSelection routing, Channel channel, Channel stimulusChannel)
        {
            MeasurementSettings measSettings = new MeasurementSettings(false);
            if (_activeTm == TM.ABLB || _activeTm == TM.DichoticDigits || _activeTm == TM.DLI)
            {
                if (routing == RoutingSelection.Binaural)
                    return null;

                RoutingSelection secondRouting = routing == RoutingSelection.Monaural ? RoutingSelection.Contralateral : RoutingSelection.Monaural;
                Channel secondChannel = channel == Channel.Left ? Channel.Right : Channel.Left;

                MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(measSettings, null, routing, channel, _activeTm, _config, LazySingletonBase<FeatureLicenseControl>.Instance);
                MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(measSettings, null, secondRouting, secondChannel, _activeTm, _config, LazySingletonBase<FeatureLicenseControl>.Instance);

                return measSettings;
            }

            MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(measSettings, null, routing, channel, _activeTm, _config, LazySingletonBase<FeatureLicenseControl>.Instance);
            // In Tone mode, when the change is on the stimulus ear and the configuration asks for
            // it, the same change set also resets the stimulus to 1000 Hz and 20 on that channel.
            if (_activeTm == TM.Tone && channel == stimulusChannel && _config.ToneMeasurementSettings.GoTo1000Hz20dBonEarChange)
            {
                MeasurementSettingsHelper.SetDeviceFrequencyChanged(measSettings, 1000);
                MeasurementSettingsHelper.SetDeviceLevelChanged(measSettings, 20, stimulusChannel, _activeTm);
            }

            return measSettings;
        }



        /// <summary>
        /// Returns null when the modality does not take bone or sound field. Locked modalities get
        /// the same transducer on both ears, whatever channel was passed.
        /// </summary>
        public MeasurementSettings GetFrom(TransducerSelection transducer, Channel channel)
        {
            MeasurementSettings measSettings = new MeasurementSettings(false);
            TransducerSelection transducerToUse = transducer;

            // For ABLB and Speech, Phone is swapped for TDH when the insert-phone setup is set to
            // TDH. The check on bone and sound field below then sees the swapped value.
            if (_activeTm == TM.ABLB || _activeTm == TM.Speech)
            {
                if (transducer == TransducerSelection.Phone)
                    if (_config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone == InsertPhoneSelection.TDH)
                        transducerToUse = TransducerSelection.TDH;
            }

            if (!ShouldWeAcceptBoneAndSoundField(_activeTm))
            {
                if (transducerToUse == TransducerSelection.Bone)
                    return null;
                else if (transducerToUse == TransducerSelection.SoundField)
                    return null;
            }

            // ABLB, DichoticDigits, DLI, SISI and Speech write both channels, Left first and then
            // Right.
            if (ShouldWeLockTransducers(_activeTm))
            {
                MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(measSettings, transducerToUse, null, Channel.Left, _activeTm, _config, LazySingletonBase<FeatureLicenseControl>.Instance);
                MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(measSettings, transducerToUse, null, Channel.Right, _activeTm, _config, LazySingletonBase<FeatureLicenseControl>.Instance);
                return measSettings;
            }

            // transducerToUse differs from transducer only for ABLB and Speech. Both of those
            // return above, so the two values are equal here.
            MeasurementSettingsHelper.SetDeviceTransducerAndRoutingChanged(measSettings, transducer, null, channel, _activeTm, _config, LazySingletonBase<FeatureLicenseControl>.Instance);
            return measSettings;
        }



        /// <summary>
        /// The sound source always comes from the speech measurement settings, whatever the active
        /// modality.
        /// </summary>
        public MeasurementSettings GetFrom(Signal signal, Channel channel)
        {
            MeasurementSettings measSettings = new MeasurementSettings(false);
            MeasurementSettingsHelper.SetDeviceSignalChanged(measSettings, signal, _config.SpeechMeasurementSettings.SoundSourceSelection, channel, _activeTm, _config, _audiometer);
            return measSettings;
        }



        /// <summary>
        /// Returns only a stimulus-lock change that inverts the current lock state. The caller's
        /// settings are used when given, otherwise the device is asked for its current settings.
        /// For example, a current StimLock of true yields a change to false.
        /// </summary>
        public MeasurementSettings GetStimLockMeasurementSettings(IMeasurementSettings currentMs)
        {
            IMeasurementSettings measSettings;
            if (currentMs != null)
                measSettings = currentMs;
            else
                measSettings = _audiometer.GetMeasurementSettings();

            MeasurementSettings msChanges = new MeasurementSettings(false);
            MeasurementSettingsHelper.SetDeviceStimLockChanged(msChanges, !measSettings.StimLock);
            return msChanges;
        }



        /// <summary>
        /// ABLB, DLI and Tinnitus have their own rules for which ears and which special-test state
        /// change. All other modalities set continuous only on the given channel.
        /// </summary>
        public MeasurementSettings GetContinuousMeasurementSettings(bool contOn, Channel channel)
        {
            MeasurementSettings measSettings = new MeasurementSettings(false);

            switch (_activeTm)
            {
                case TM.ABLB:
                    GetContinuousMs_ABLB(measSettings, contOn);
                    break;

                case TM.DLI:
                    GetContinuousMs_DLI(measSettings, contOn, channel);
                    break;

                case TM.Tinnitus:
                    GetContinuousMs_Tinnitus(measSettings, contOn, channel);
                    break;

                case TM.Other:
                default:
                    MeasurementSettingsHelper.SetDeviceContinuousChanged(measSettings, contOn, channel);
                    break;
            }
            return measSettings;
        }



        /// <summary>
        /// ABLB is continuous on both ears at once. The special-test state follows contOn:
        /// Continuous when on, Idle when off.
        /// </summary>
        private void GetContinuousMs_ABLB(MeasurementSettings measSettings, bool contOn)
        {
            MeasurementSettingsHelper.SetDeviceContinuousChanged(measSettings, contOn, Channel.Left);
            MeasurementSettingsHelper.SetDeviceContinuousChanged(measSettings, contOn, Channel.Right);
            MeasurementSettingsHelper.SetDeviceSpecialTestStateChanged(measSettings, contOn ? MeasurementState.Continuous : MeasurementState.Idle);
        }



        /// <summary>
        /// Only the given channel's continuous flag changes. The special-test state is updated only
        /// when that channel is Left, so a Right toggle leaves it as it was.
        /// </summary>
        private void GetContinuousMs_DLI(MeasurementSettings measSettings, bool contOn, Channel channel)
        {
            MeasurementSettingsHelper.SetDeviceContinuousChanged(measSettings, contOn, channel);
            if (channel == Channel.Left)
            {
                MeasurementSettingsHelper.SetDeviceSpecialTestStateChanged(measSettings, contOn ? MeasurementState.Continuous : MeasurementState.Idle);
            }
        }



        /// <summary>
        /// Only a Left request changes anything. For Right the returned change set stays empty
        /// rather than null. When Left is handled, Right is always forced to non-continuous, and
        /// the special-test state follows contOn.
        /// </summary>
        private void GetContinuousMs_Tinnitus(MeasurementSettings measSettings, bool contOn, Channel channel)
        {
            // Set our continuous state in the meas settings
            if (channel != Channel.Left)
                return;

            MeasurementSettingsHelper.SetDeviceContinuousChanged(measSettings, contOn, Channel.Left);
            MeasurementSettingsHelper.SetDeviceContinuousChanged(measSettings, false, Channel.Right);
            MeasurementSettingsHelper.SetDeviceSpecialTestStateChanged(measSettings, contOn ? MeasurementState.Continuous : MeasurementState.Idle);
        }



        /// <summary>
        /// Modalities listed here apply a transducer change to both ears.
        /// </summary>
        private static bool ShouldWeLockTransducers(TM testModality)
        {
            switch (testModality)
            {
                case TM.ABLB:
                case TM.DichoticDigits:
                case TM.DLI:
                case TM.SISI:
                case TM.Speech:
                    return true;

                default:
                    return false;
            }
        }



        /// <summary>
        /// Any modality not listed in either group falls through to false, so it rejects bone and
        /// sound field.
        /// </summary>
        private static bool ShouldWeAcceptBoneAndSoundField(TM testModality)
        {
            switch (testModality)
            {
                case TM.ABLB:
                case TM.DichoticDigits:
                case TM.DLI:
                case TM.SISI:
                case TM.Tinnitus:
                case TM.Speech:
                    return false;

                case TM.AudioScan:
                case TM.AudioStep:
                case TM.Threshold:
                case TM.STG:
                case TM.MinimumMasking:
                case TM.PTB:
                case TM.Tone:
                case TM.UCL:
                case TM.Other:
                    return true;

                default:
                    break;
            }

            return false;
        }
    }
}
