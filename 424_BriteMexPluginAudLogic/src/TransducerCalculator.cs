/*
 * Chooses the transducer a channel should use for the active test mode, based on the configuration
 * and the license control. GetTransducer keeps a requested transducer when it is available and
 * takes the configured one when none is requested. Otherwise it falls back to a speaker for
 * special tests or to the stimulus channel's T2AC transducer. The tuple's first item is false in
 * one case only: the request is unavailable but the channel's general configured transducer is
 * available, and then no transducer is returned.
 */
using BriteMex.License;
using BriteMex.Plugin.Aud.Data.Configuration;
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.Logic
{
    internal sealed class TransducerCalculator
    {
        private readonly IConfiguration _config;
        private readonly iFeatureLicenseControl _licenseControl;

        internal TransducerCalculator(IConfiguration config, iFeatureLicenseControl licenseControl)
        {
            _config = config;
            _licenseControl = licenseControl;
        }

        /// <summary>
        /// Example: an unavailable request in a non-special mode, with the general Channel2
        /// transducer available, gives (false, null). If that transducer is unavailable too, the
        /// result is (true, T2ACTransducer), returned without an availability check of its own.
        /// </summary>
        internal Tuple<bool, TransducerSelection?> GetTransducer(TransducerSelection? transducer, Channel channel, TM activeTM)
        {
            TransducerSelection possibleTransducer;

            if (!transducer.HasValue)
            {
                // The configured value, possibly null, is returned without passing through
                // IsTransducerAvailable.
                TransducerSelection? transducerFromConfig = GetTransducerFromConfig(channel, activeTM);
                return new Tuple<bool, TransducerSelection?>(true, transducerFromConfig);
            }

            if (IsTransducerAvailable(transducer.Value, _config, _licenseControl))
            {
                return new Tuple<bool, TransducerSelection?>(true, transducer);
            }

            // Special tests replace an unavailable request with the first speaker that verifies,
            // or keep the request when none does.
            if (EnumUtil.IsSpecialTest(activeTM))
            {
                TransducerSelection specialTestTransducer = GetTransducer_SpecialTests(transducer.Value, _config, _licenseControl);
                return new Tuple<bool, TransducerSelection?>(true, specialTestTransducer);
            }

            // Only Channel1 reads the Channel1 setting, and every other channel value reads
            // Channel2.
            TransducerSelection genericTransducer = channel == Channel.Channel1 ? 
                _config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer : 
                _config.GeneralMeasurementSettings.MeasurementSelection.Channel2.Transducer;

            if (IsTransducerAvailable(genericTransducer, _config, _licenseControl))
            {
                return new Tuple<bool, TransducerSelection?>(false, null);
            }

            possibleTransducer = _config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.T2ACTransducer;
            return new Tuple<bool, TransducerSelection?>(true, possibleTransducer);

        }

        /// <summary>
        /// QuickSIN, MLD, LipRead, HRT and the general modes choose by channel, while ABLB, SISI
        /// and DLI always read Channel1. LoudnessScaling chooses by audiometer type, and HRT reads
        /// the Bekesy settings. Unspecified and NotInUse give null, and any other mode throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private TransducerSelection? GetTransducerFromConfig(Channel channel, TM activeTM)
        {
            switch (activeTM)
            {
                case TM.QuickSIN:
                    return channel == Channel.Channel1
                        ? _config.QuickSINMeasurementSettings.Channel1.Transducer
                        : _config.QuickSINMeasurementSettings.Channel2.Transducer;

                case TM.Tone:
                case TM.Speech:
                case TM.FreeField:
                case TM.LongText:
                case TM.Bekesy:
                case TM.Tinnitus:
                case TM.ANL:
                case TM.Pediatric:
                    return channel == Channel.Channel1 
                        ? _config.GeneralMeasurementSettings.MeasurementSelection.Channel1.Transducer 
                        : _config.GeneralMeasurementSettings.MeasurementSelection.Channel2.Transducer;

                case TM.LoudnessScaling:
                    return EnumUtil.IsAstera(_config.RuntimeState.DeviceCapabilities.Audiometer) 
                        ? _config.LoudnessScalingMeasurementSettings.Transducer 
                        : _config.LoudnessScalingMeasurementSettings.TransducerAurical;

                case TM.ABLB:
                    return _config.ABLBMeasurementSettings.Channel1.Transducer;

                case TM.SISI:
                    return _config.SISIMeasurementSettings.Channel1.Transducer;

                case TM.DLI:
                    return _config.DLIMeasurementSettings.Channel1.Transducer;

                case TM.MLD:
                    return channel == Channel.Channel1 ? _config.MLDMeasurementSettings.Channel1.Transducer : _config.MLDMeasurementSettings.Channel2.Transducer;

                case TM.LipRead:
                    return channel == Channel.Channel1 ? _config.LipReadMeasurementSettings.Channel1.Transducer : _config.LipReadMeasurementSettings.Channel2.Transducer;

                case TM.HRT:
                    return channel == Channel.Channel1 ? _config.BekesyMeasurementSettings.Channel1.Transducer : _config.BekesyMeasurementSettings.Channel2.Transducer;

                case TM.Unspecified:
                case TM.NotInUse:
                    return null;
            }

            throw new ArgumentOutOfRangeException("activeTM");
        }

        /// <summary>
        /// With ManualEntry set, every transducer counts as available and VerifyTransducer is not
        /// called.
        /// </summary>
        private static bool IsTransducerAvailable(TransducerSelection transducer, IConfiguration config, iFeatureLicenseControl licenseControl)
        {
            return config.GeneralMeasurementSettings.ManualEntry || MeasurementSettingsHelper.VerifyTransducer(transducer, config, licenseControl);
        }

        /// <summary>
        /// Tries Speaker1, then Speaker3, then Speaker2, ignoring ManualEntry, and returns the
        /// first one that VerifyTransducer accepts.
        /// </summary>
        private static TransducerSelection GetTransducer_SpecialTests(TransducerSelection oldTransducer, IConfiguration config, iFeatureLicenseControl licenseControl)
        {
            List<TransducerSelection> possibleTransducers = new List<TransducerSelection>();
            possibleTransducers.Add(TransducerSelection.Speaker1);
            possibleTransducers.Add(TransducerSelection.Speaker3);
            possibleTransducers.Add(TransducerSelection.Speaker2);
            foreach (TransducerSelection possibleTransducer in possibleTransducers)
            {
                if (MeasurementSettingsHelper.VerifyTransducer(possibleTransducer, config, licenseControl))
                {
                    return possibleTransducer;
                }
            }
            return oldTransducer;
        }
    }
}
