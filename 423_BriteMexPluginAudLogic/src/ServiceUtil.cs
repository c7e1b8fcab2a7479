/*
 * Static helpers for the audiogram plugin. One pulls the audiometric measurement out of a sequence
 * of plugin actions. The others decide whether a preview stimulus counts as sounding on an
 * audiometer, combining the preview measurement settings, read through the channel helpers, with
 * the audiometer's cached per-channel sound status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic
{
    public static class ServiceUtil
    {
        #region PreviewSound methods
        /// <summary>
        /// Returns null for a null sequence or when no action has DataType.AudiometricData; only
        /// the first such action is examined, whether or not it yields an audiogram.
        /// </summary>
        public static IAudioMeasurement GetAudiogramFrom(IEnumerable<IAction> actions)
        {
            if (actions == null)
            {
                return null;
            }
            IAudioMeasurement audiogram = null;

            for (int i = 0; i < actions.Count(); i++)
            {
                var action = actions.ToList()[i];
                if (action.ActionData.ActionId.DataType == DataType.AudiometricData)
                {
                    var pluginMeasurementData = action.MeasurementData as PluginMeasurementData;
                    // A PluginMeasurementData wrapper is unwrapped to its Cloneable; any other
                    // measurement data is cast directly.
                    var cloneable = pluginMeasurementData != null ? pluginMeasurementData.Cloneable : action.MeasurementData;
                    audiogram = OdsTrace.Instance.CastWithErrorLog<IAudioMeasurement>(cloneable);
                    if (audiogram != null)
                    {
                        break;
                    }
                    // When the cast gives null, the action's measurement data is converted to Noah
                    // form through INoahConverter and rebuilt by AudService.FromNoahAction.
                    audiogram = AudService.FromNoahAction((action.MeasurementData as INoahConverter).ToNoah(action));
                    break;
                }
            }
            return audiogram;
        }

        /// <summary>
        /// Always false when the audiometer is disconnected. Otherwise the stimulus channel from
        /// MeasCond selects which preview flag and which cached status are checked, and either one
        /// being on is enough; a cached MaskerOn also counts as active.
        /// </summary>
        public static bool PreviewIsStimulusOn(IAudioDevice audiometer)
        {
            if (!audiometer.Connected)
            {
                return false;
            }
            var parameters = audiometer.PreviewMeasurementSettings();
            var stimulusChannel = MeasCondHelper.GetStimulusChannel(parameters.MeasCond);

            // Any channel other than Channel1 is treated as channel 2.
            var previewSoundStatus = (stimulusChannel == Channel.Channel1) ? IsSoundOnChannel1(parameters) : IsSoundOnChannel2(parameters);

            SoundStatus statusCh1, statusCh2;
            audiometer.GetCachedSoundStatus(out statusCh1, out statusCh2);
            var realSoundStatus = (stimulusChannel == Channel.Channel1) ? statusCh1 : statusCh2;
            var stimulusActive = realSoundStatus == SoundStatus.StimOn || realSoundStatus == SoundStatus.StimAndMaskerOn ||
                                        realSoundStatus == SoundStatus.MaskerOn;
            return previewSoundStatus || stimulusActive;
        }

        private static bool IsSoundOnChannel1(IMeasurementSettings measSettings)
        {
            // Channel 1 sounds when it is on itself, or when channel 2 is on with StimLock;
            // Channel1Reverse then inverts the result, so Channel1On false, Channel2On true,
            // StimLock true and Channel1Reverse true gives false.
            var isCh1SoundOn = measSettings.Channel1On || (measSettings.Channel2On && measSettings.StimLock);
            return measSettings.Channel1Reverse ? !isCh1SoundOn : isCh1SoundOn;
        }

        private static bool IsSoundOnChannel2(IMeasurementSettings measSettings)
        {
            // Mirrors the channel 1 rule with the channels swapped, and Channel2Reverse does the
            // inversion.
            var isCh2SoundOn = measSettings.Channel2On || (measSettings.Channel1On && measSettings.StimLock);
            return measSettings.Channel2Reverse ? !isCh2SoundOn : isCh2SoundOn;
        }
        #endregion


    }
}
