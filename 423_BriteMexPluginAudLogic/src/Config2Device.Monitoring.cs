/*
 * Moves each listening, talkback, talk-forward, microphone, patient-response and speaker setting
 * in both directions. SetDevice methods read the configuration and push one value into
 * MeasurementSettings. SetConfig methods take a delta from the device and copy only the values it
 * marks as new. Monitoring keeps a separate tone bank and speech bank of flags and levels, and
 * IsSpeech picks the bank for both directions. Each SetConfig writes the same configuration field
 * that its SetDevice partner reads, so a value the device changes comes back out unchanged on the
 * next push.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Monitoring, talkback, talk forward, operator microphones, the audible patient response and
    /// the monitor speaker: configuration to device (SetDevice...) and the device's own changes
    /// back into the configuration (SetConfig...). Monitoring has a tone and a speech setting per
    /// channel; the speech one applies while the speech test is active.
    /// </summary>
    internal partial class Config2Device
    {
        /// <summary>
        /// Every tone/speech choice in this file passes through this test. Any mode other than
        /// TM.Speech selects the tone settings.
        /// </summary>
        private static bool IsSpeech(TM activeTM)
        {
            return activeTM == TM.Speech;
        }

        /// <summary>
        /// Reads one channel's on/off flag from the bank chosen by activeTM and pushes it. For
        /// example, Ch2 during the speech test sends Channel2EnabledSpeech, and Ch2 during any
        /// other test sends Channel2EnabledTone.
        /// </summary>
        private static void SetDeviceMonitoringOn(Channel channel, TM activeTM, MeasurementSettings measSettings, IConfiguration config)
        {
            IMonitoring monitoring = config.GeneralMeasurementSettings.Monitoring;
            bool first = channel == Channel.Ch1;
            bool on = IsSpeech(activeTM)
                ? (first ? monitoring.Channel1EnabledSpeech : monitoring.Channel2EnabledSpeech)
                : (first ? monitoring.Channel1EnabledTone : monitoring.Channel2EnabledTone);
            MeasurementSettingsHelper.SetDeviceMonitorChannelOnChanged(measSettings, on, channel);
        }

        /// <summary>
        /// Sends the Value of the level MonitoringLevel picks for this channel and mode. The
        /// configured ILevel must not be null, since its Value is read directly.
        /// </summary>
        private static void SetDeviceMonitoringLevel(MeasurementSettings measSettings, IConfiguration config, Channel channel, TM activeTM)
        {
            MeasurementSettingsHelper.SetDeviceMonitorChannelChanged(measSettings, MonitoringLevel(config, channel, activeTM).Value, channel);
        }

        /// <summary>
        /// Returns the ILevel object rather than its number. SetDeviceMonitoringLevel reads from it
        /// and SetConfigMonitoringLevel writes into it, so both directions share one choice among
        /// the four levels and cannot drift apart.
        /// </summary>
        private static ILevel MonitoringLevel(IConfiguration config, Channel channel, TM activeTM)
        {
            IMonitoringAndLevels levels = config.PluginConfiguration.MonitoringAndLevels;
            bool first = channel == Channel.Ch1;
            return IsSpeech(activeTM)
                ? (first ? levels.MonitoringChannel1Speech : levels.MonitoringChannel2Speech)
                : (first ? levels.MonitoringChannel1Tone : levels.MonitoringChannel2Tone);
        }

        /// <summary>
        /// The talkback on/off flag lives in GeneralMeasurementSettings.Monitoring, while its level
        /// comes from PluginConfiguration in the next method. The two sections must both be
        /// present.
        /// </summary>
        private static void SetDeviceTalkbackOn(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceTalkbackOnChanged(measSettings, config.GeneralMeasurementSettings.Monitoring.TalkBackEnabled);
        }

        private static void SetDeviceTalkbackLevel(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceTalkbackChanged(measSettings, config.PluginConfiguration.MonitoringAndLevels.Talkback.Value);
        }

        private static void SetDeviceTalkForwardLevel(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceTalkForwardChanged(measSettings, config.PluginConfiguration.MonitoringAndLevels.TalkForward.Value);
        }

        /// <summary>
        /// Enable and Value of the same TalkForward object are sent by separate calls, so switching
        /// talk forward on or off does not resend its level.
        /// </summary>
        private static void SetDeviceTalkForwardEnable(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceTalkForwardEnable(measSettings, config.PluginConfiguration.MonitoringAndLevels.TalkForward.Enable);
        }

        private static void SetDeviceTalkToAssistant(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceTalkToAssistant(measSettings, config.GeneralMeasurementSettings.InterCom.TalkToAssistant);
        }

        private static void SetDeviceHeadsetMicrophoneLevel(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceHeadsetMicrophoneChanged(measSettings, config.PluginConfiguration.MonitoringAndLevels.HeadsetMicrophoneSensitivity.Value);
        }

        private static void SetDeviceDesktopMicrophoneLevel(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceDesktopMicrophoneChanged(measSettings, config.PluginConfiguration.MonitoringAndLevels.DesktopMicrophoneSensitivity.Value);
        }

        private static void SetDevicePatientResponseSignalLevel(MeasurementSettings measSettings, IConfiguration config)
        {
            // The patient response signal comes straight from
            // GeneralMeasurementSettings.AudiblePatientResponse, not from the PluginConfiguration
            // levels used by the other level setters.
            MeasurementSettingsHelper.SetDevicePatientResponseSignalChanged(measSettings, config.GeneralMeasurementSettings.AudiblePatientResponse);
        }

        private static void SetDeviceMonitorSpeaker(MeasurementSettings measSettings, IConfiguration config)
        {
            MeasurementSettingsHelper.SetDeviceMonitorSpeakerChanged(measSettings, config.GeneralMeasurementSettings.MonitorSpeaker);
        }

        /// <summary>
        /// Only channels the delta marks as new are written, so a delta that changed just Ch1
        /// leaves both of Ch2's flags alone. The flag goes into the bank of the mode active now.
        /// The same device change during the speech test sets ChannelNEnabledSpeech and leaves the
        /// tone flag as it was.
        /// </summary>
        private static void SetConfigMonitoringOn(IDeltaMeasurementSettings measSettings, IConfiguration config, TM activeTM)
        {
            IMonitoring monitoring = config.GeneralMeasurementSettings.Monitoring;
            foreach (Channel channel in new[] { Channel.Ch1, Channel.Ch2 })
            {
                if (!MeasurementSettingsHelper.NewValueMonitorOnChannel(measSettings, channel))
                    continue;
                // The value is read only after NewValue confirms it, so an unchanged channel's
                // entry in the delta is never copied.
                bool on = MeasurementSettingsHelper.GetValueMonitorOnChannel(measSettings, channel);
                bool first = channel == Channel.Ch1;
                if (IsSpeech(activeTM))
                {
                    if (first) monitoring.Channel1EnabledSpeech = on; else monitoring.Channel2EnabledSpeech = on;
                }
                else
                {
                    if (first) monitoring.Channel1EnabledTone = on; else monitoring.Channel2EnabledTone = on;
                }
            }
        }

        /// <summary>
        /// Same rule for levels: for each channel the delta changed, the new value is written into
        /// the ILevel that MonitoringLevel picks for the active mode.
        /// </summary>
        private static void SetConfigMonitoringLevel(IDeltaMeasurementSettings measSettings, IConfiguration config, TM activeTM)
        {
            foreach (Channel channel in new[] { Channel.Ch1, Channel.Ch2 })
            {
                if (MeasurementSettingsHelper.NewValueMonitorChannel(measSettings, channel))
                    MonitoringLevel(config, channel, activeTM).Value = MeasurementSettingsHelper.GetValueMonitorChannel(measSettings, channel);
            }
        }

        /// <summary>
        /// Every SetConfig below follows one pattern. If the delta marks the setting as new, its
        /// value is copied into the field the matching SetDevice method reads; otherwise the
        /// configuration is left untouched.
        /// </summary>
        private static void SetConfigTalkbackOn(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueTalkbackOn(measSettings))
                config.GeneralMeasurementSettings.Monitoring.TalkBackEnabled = MeasurementSettingsHelper.GetValueTalkbackOn(measSettings);
        }

        private static void SetConfigTalkbackLevel(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueTalkback(measSettings))
                config.PluginConfiguration.MonitoringAndLevels.Talkback.Value = MeasurementSettingsHelper.GetValueTalkback(measSettings);
        }

        private static void SetConfigTalkForwardLevel(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueTalkForward(measSettings))
                config.PluginConfiguration.MonitoringAndLevels.TalkForward.Value = MeasurementSettingsHelper.GetValueTalkForward(measSettings);
        }

        /// <summary>
        /// Writes only the Enable flag; the talk-forward level is copied separately by
        /// SetConfigTalkForwardLevel.
        /// </summary>
        private static void SetConfigTalkForwardEnable(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueTalkForwardOn(measSettings))
                config.PluginConfiguration.MonitoringAndLevels.TalkForward.Enable = MeasurementSettingsHelper.GetValueTalkForwardOn(measSettings);
        }

        private static void SetConfigTalkToAssistant(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueTalkToAssistant(measSettings))
                config.GeneralMeasurementSettings.InterCom.TalkToAssistant = MeasurementSettingsHelper.GetValueTalkToAssistant(measSettings);
        }

        private static void SetConfigHeadsetMicrophoneLevel(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueHeadsetMicrophone(measSettings))
                config.PluginConfiguration.MonitoringAndLevels.HeadsetMicrophoneSensitivity.Value = MeasurementSettingsHelper.GetValueHeadsetMicrophone(measSettings);
        }

        private static void SetConfigDesktopMicrophoneLevel(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueDesktopMicrophone(measSettings))
                config.PluginConfiguration.MonitoringAndLevels.DesktopMicrophoneSensitivity.Value = MeasurementSettingsHelper.GetValueDesktopMicrophone(measSettings);
        }

        /// <summary>
        /// Writes into GeneralMeasurementSettings.AudiblePatientResponse, the same field
        /// SetDevicePatientResponseSignalLevel sends, so a round trip lands in one place.
        /// </summary>
        private static void SetConfigPatientResponseSignalLevel(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValuePatientResponseSignal(measSettings))
                config.GeneralMeasurementSettings.AudiblePatientResponse = MeasurementSettingsHelper.GetValuePatientResponseSignal(measSettings);
        }

        private static void SetConfigMonitorSpeaker(IDeltaMeasurementSettings measSettings, IConfiguration config)
        {
            if (MeasurementSettingsHelper.NewValueMonitorSpeaker(measSettings))
                config.GeneralMeasurementSettings.MonitorSpeaker = MeasurementSettingsHelper.GetValueMonitorSpeaker(measSettings);
        }
    }
}
