/*
 * Backs a control-panel section that monitors and adjusts levels for two monitor channels,
 * talkback, the headset and desktop microphones, and sources A and B. User clicks and slider moves
 * arrive through the command properties, are converted to integer steps and sent on as
 * CPCommandDescriptor commands via RaiseCommand. State flows back the other way through the two
 * UpdateControl overloads. The configuration overload sets slider ranges and microphone
 * visibility. The measurement-settings overload applies only the values present in the delta.
 * SetConfiguration must run before any value-changed command fires or any signal change arrives,
 * because those paths read _config.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Windows.Input;
using NorsaVel.CommonControls.ArcTracker;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;
using Jalvetro.Tools.CustomTool.Interface;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF command and visibility: BriteMex.Plugin.ICommand and .Visibility (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// These five keys and default texts are the same keys the nested Lang class reads from its
    /// ResourceManager, so a key added or renamed here must match a Lang method and its lookup
    /// string.
    /// </summary>
    [GenerateLangText("Channel1Text", "CH1")]
    [GenerateLangText("Channel2Text", "CH2")]
    [GenerateLangText("StimText", "Stim")]
    [GenerateLangText("Stim2Text", "Stim2")]
    [GenerateLangText("MaskText", "Mask")]
    public class MonitorLevelVm : UpdateControlViewModelBase
    {
        /// <summary>
        /// Null until SetConfiguration runs. The value-changed handlers, GetStepSizeForSourceAB and
        /// the label logic in UpdateControl all dereference it.
        /// </summary>
        private IConfiguration _config;
        /// <summary>
        /// Fixed at construction. GetConfigMonitoringLevel uses it to choose the speech or tone
        /// level definitions for both monitor channels.
        /// </summary>
        private readonly TM _ownerTm;

        /// <summary>
        /// _config is not set here, so the instance cannot yet convert slider values; only the
        /// commands and the initial Source A/B enabled state are prepared.
        /// </summary>
        public MonitorLevelVm(TM ownerTm, bool enableSourceAB = false)
        {
            _ownerTm = ownerTm;

            // Gives both sources a defined enabled state before the first UpdateControl. For SDA,
            // UpdateControl later recalculates it from the measurement settings.
            EnableSourceAB(enableSourceAB);

            Channel1ClickedCommand = new DelegateCommand(ExecuteChannel1ClickedCommand);
            Channel2ClickedCommand = new DelegateCommand(ExecuteChannel2ClickedCommand);
            TalkBackClickedCommand = new DelegateCommand(ExecuteTalkBackClickedCommand);
            Channel1ValueChangedCommand = new DelegateCommand<DoubleEventArgs>(ExecuteChannel1ValueChangedCommand);
            Channel2ValueChangedCommand = new DelegateCommand<DoubleEventArgs>(ExecuteChannel2ValueChangedCommand);
            TalkBackValueChangedCommand = new DelegateCommand<DoubleEventArgs>(ExecuteTalkBackValueChangedCommand);
            HeadsetMicValueChangedCommand = new DelegateCommand<DoubleEventArgs>(ExecuteHeadsetMicValueChangedCommand);
            DesktopMicValueChangedCommand = new DelegateCommand<DoubleEventArgs>(ExecuteDesktopMicValueChangedCommand);
            SourceAValueChangedCommand = new DelegateCommand<DoubleEventArgs>(ExecuteSourceAValueChangedCommand);
            SourceBValueChangedCommand = new DelegateCommand<DoubleEventArgs>(ExecuteSourceBValueChangedCommand);
        }

        #region [0]-Command handling

        #region Channel 1
        /// <summary>
        /// Every bindable property in this class is kept in the base class's value store under a
        /// string key equal to its own name. Renaming a property without changing the string splits
        /// the getter and setter from any other user of that key.
        /// </summary>
        public ICommand Channel1ClickedCommand
        {
            get { return GetValue<ICommand>("Channel1ClickedCommand"); }
            set { SetValue("Channel1ClickedCommand", value); }
        }
        private void ExecuteChannel1ClickedCommand()
        {
            // Asks for the opposite of the current state but does not change Channel1Enabled
            // itself. The flag only flips when a later UpdateControl delta reports a new MonitorOn
            // value for channel 1.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.MonitorOn, !Channel1Enabled, Channel.Channel1)));
        }
        public ICommand Channel1ValueChangedCommand
        {
            get { return GetValue<ICommand>("Channel1ValueChangedCommand"); }
            set { SetValue("Channel1ValueChangedCommand", value); }
        }
        private void ExecuteChannel1ValueChangedCommand(DoubleEventArgs value)
        {
            // Reads the stored _config, not a parameter, and picks the speech or tone level
            // according to the owner TM.
            var level = GetConfigMonitoringLevel(_config, Channel.Channel1);
            // Values with magnitude above 1 are divided by the step size and rounded; smaller
            // values are only rounded. With StepSize 5, a value of 35 gives 7 and -12.4 gives
            // -2.48, which rounds to -2. A value of 0.6 skips the division and rounds to 1, and
            // exactly 1 passes through as 1.
            int convertedValue = (int)Math.Round(Math.Abs(value.Value) > 1 ? (value.Value / level.StepSize) : value.Value);
    
            var commandDescriptor = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.MonitorLevel, convertedValue, Channel.Channel1));
            RaiseCommand(commandDescriptor);
        }
        #endregion

        #region Channel 2
        public ICommand Channel2ClickedCommand
        {
            get { return GetValue<ICommand>("Channel2ClickedCommand"); }
            set { SetValue("Channel2ClickedCommand", value); }
        }
        private void ExecuteChannel2ClickedCommand()
        {
            // Toggle request for channel 2, built the same way as channel 1; Channel2Enabled
            // changes only when the resulting state comes back in a delta.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.MonitorOn, !Channel2Enabled, Channel.Channel2)));
        }

        public ICommand Channel2ValueChangedCommand
        {
            get { return GetValue<ICommand>("Channel2ValueChangedCommand"); }
            set { SetValue("Channel2ValueChangedCommand", value); }
        }

        private void ExecuteChannel2ValueChangedCommand(DoubleEventArgs value)
        {
            var level = GetConfigMonitoringLevel(_config, Channel.Channel2);
            // Same conversion rule as channel 1, using the channel 2 level definition; with
            // StepSize 2, a value of 9 gives 4.5, which Math.Round's default to-even rounding
            // makes 4.
            int convertedValue = (int)Math.Round(Math.Abs(value.Value) > 1 ? (value.Value / level.StepSize) : value.Value);

            var commandDescriptor = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.MonitorLevel, convertedValue, Channel.Channel2));
            RaiseCommand(commandDescriptor);
        }
        #endregion

        #region TalkBack
        public ICommand TalkBackClickedCommand
        {
            get { return GetValue<ICommand>("TalkBackClickedCommand"); }
            set { SetValue("TalkBackClickedCommand", value); }
        }
        private void ExecuteTalkBackClickedCommand()
        {
            // Talkback has no channel argument; the request is the negation of the current
            // TalkBackEnabled.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.TalkbackOn, !TalkBackEnabled)));
        }

        public ICommand TalkBackValueChangedCommand
        {
            get { return GetValue<ICommand>("TalkBackValueChangedCommand"); }
            set { SetValue("TalkBackValueChangedCommand", value); }
        }

        private void ExecuteTalkBackValueChangedCommand(DoubleEventArgs value)
        {
            var monitoringAndLevels = _config.PluginConfiguration.MonitoringAndLevels;
            // Talkback always uses the single talkback level definition from the configuration,
            // whatever the owner TM is.
            int convertedValue = (int)Math.Round(Math.Abs(value.Value) > 1 ? (value.Value / monitoringAndLevels.Talkback.StepSize) : value.Value);

            var commandDescriptor = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.TalkbackLevel, convertedValue));
            RaiseCommand(commandDescriptor);
        }
        #endregion

        #region Inter com
        public ICommand DesktopMicValueChangedCommand
        {
            get { return GetValue<ICommand>("DesktopMicValueChangedCommand"); }
            set { SetValue("DesktopMicValueChangedCommand", value); }
        }
        private void ExecuteDesktopMicValueChangedCommand(DoubleEventArgs value)
        {
            var monitoringAndLevels = _config.PluginConfiguration.MonitoringAndLevels;
            // The step size comes from the configuration, while the slider's minimum and maximum
            // come from the measurement settings' InterCom limits in
            // UpdateMicLimitsFromMeasurementSettings.
            int convertedValue = (int)Math.Round(Math.Abs(value.Value) > 1 ? (value.Value / monitoringAndLevels.DesktopMicrophoneSensitivity.StepSize) : value.Value);
            var commandDescriptor = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.DesktopMic, convertedValue));
            RaiseCommand(commandDescriptor);
        }

        public ICommand HeadsetMicValueChangedCommand
        {
            get { return GetValue<ICommand>("HeadsetMicValueChangedCommand"); }
            set { SetValue("HeadsetMicValueChangedCommand", value); }
        }

        private void ExecuteHeadsetMicValueChangedCommand(DoubleEventArgs value)
        {
            var monitoringAndLevels = _config.PluginConfiguration.MonitoringAndLevels;
            // Headset conversion mirrors the desktop one but divides by the headset sensitivity
            // step size.
            int convertedValue = (int)Math.Round(Math.Abs(value.Value) > 1 ? (value.Value / monitoringAndLevels.HeadsetMicrophoneSensitivity.StepSize) : value.Value);
            var commandDescriptor = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.HeadsetMic, convertedValue));
            RaiseCommand(commandDescriptor);
        }
        #endregion

        #region For SDA
        public ICommand SourceAValueChangedCommand
        {
            get { return GetValue<ICommand>("SourceAValueChangedCommand"); }
            set { SetValue("SourceAValueChangedCommand", value); }
        }

        private void ExecuteSourceAValueChangedCommand(DoubleEventArgs value)
        {
            var monitoringAndLevels = _config.PluginConfiguration.MonitoringAndLevels;
            // The step size depends on the sound source selected in the configuration's speech
            // measurement settings; an unlisted source makes GetStepSizeForSourceAB throw before
            // any command is raised.
            int convertedValue = (int)Math.Round(Math.Abs(value.Value) > 1 ? (value.Value / GetStepSizeForSourceAB(true)) : value.Value);

            var commandDescriptor = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SourceALevel, convertedValue));
            RaiseCommand(commandDescriptor);
        }
        public ICommand SourceBValueChangedCommand
        {
            get { return GetValue<ICommand>("SourceBValueChangedCommand"); }
            set { SetValue("SourceBValueChangedCommand", value); }
        }

        private void ExecuteSourceBValueChangedCommand(DoubleEventArgs value)
        {
            var monitoringAndLevels = _config.PluginConfiguration.MonitoringAndLevels;
            // Same as Source A, but with the Source B step size for the selected sound source.
            int convertedValue = (int)Math.Round(Math.Abs(value.Value) > 1 ? (value.Value / GetStepSizeForSourceAB(false)) : value.Value);

            var commandDescriptor = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SourceBLevel, convertedValue));
            RaiseCommand(commandDescriptor);
        }
        #endregion

        #endregion

        #region [1]-Channel 1 state
        /// <summary>
        /// If Channel 1 is enabled.
        /// </summary>
        public bool Channel1Enabled
        {
            get { return GetValue<bool>("Channel1Enabled"); }
            set { SetValue("Channel1Enabled", value); }
        }
        /// <summary>
        /// Minimum level of Channel 1.
        /// </summary>
        public double Channel1Minimum
        {
            get { return GetValue<double>("Channel1Minimum"); }
            set { SetValue("Channel1Minimum", value); }
        }
        /// <summary>
        /// Maximum level of Channel 1.
        /// </summary>
        public double Channel1Maximum
        {
            get { return GetValue<double>("Channel1Maximum"); }
            set { SetValue("Channel1Maximum", value); }
        }
        /// <summary>
        /// Current level of Channel 1.
        /// </summary>
        public double? Channel1Value
        {
            // Null until UpdateControl applies a monitor level for channel 1 from a delta; after
            // that it holds the integer level read from the settings.
            get { return GetValue<double?>("Channel1Value"); }
            set { SetValue("Channel1Value", value); }
        }
        /// <summary>
        /// Text presented on Channel 1.
        /// </summary>
        public string Channel1Text
        {
            // Null until the first delta that changes a signal type or input channel; after that
            // it is set to either the stimulus label or the generic channel label, depending on
            // the audiometer.
            get { return GetValue<string>("Channel1Text"); }
            set { SetValue("Channel1Text", value); }
        }
        #endregion

        #region [2]-Channel 2 state
        /// <summary>
        /// If Channel 2 is enabled.
        /// </summary>
        public bool Channel2Enabled
        {
            get { return GetValue<bool>("Channel2Enabled"); }
            set { SetValue("Channel2Enabled", value); }
        }
        /// <summary>
        /// Minimum level of Channel 2.
        /// </summary>
        public double Channel2Minimum
        {
            get { return GetValue<double>("Channel2Minimum"); }
            set { SetValue("Channel2Minimum", value); }
        }
        /// <summary>
        /// Maximum level of Channel 2.
        /// </summary>
        public double Channel2Maximum
        {
            get { return GetValue<double>("Channel2Maximum"); }
            set { SetValue("Channel2Maximum", value); }
        }
        /// <summary>
        /// Current level of Channel 2.
        /// </summary>
        public double? Channel2Value
        {
            get { return GetValue<double?>("Channel2Value"); }
            set { SetValue("Channel2Value", value); }
        }
        /// <summary>
        /// Text presented on Channel 2.
        /// </summary>
        public string Channel2Text
        {
            // Only the Itera II / Astera II branch sets this conditionally. There it changes only
            // when channel 2's signal is new; otherwise it keeps its previous text.
            get { return GetValue<string>("Channel2Text"); }
            set { SetValue("Channel2Text", value); }
        }
        #endregion

        #region TalkBack
        /// <summary>
        /// If TalkBack is enabled.
        /// </summary>
        public bool TalkBackEnabled
        {
            get { return GetValue<bool>("TalkBackEnabled"); }
            set { SetValue("TalkBackEnabled", value); }
        }
        /// <summary>
        /// Minimum TalkBack level.
        /// </summary>
        public double TalkBackMinimum
        {
            get { return GetValue<double>("TalkBackMinimum"); }
            set { SetValue("TalkBackMinimum", value); }
        }
        /// <summary>
        /// Maximum TalkBack level.
        /// </summary>
        public double TalkBackMaximum
        {
            get { return GetValue<double>("TalkBackMaximum"); }
            set { SetValue("TalkBackMaximum", value); }
        }
        /// <summary>
        /// Current TalkBack level. 
        /// </summary>
        public double? TalkBackValue
        {
            get { return GetValue<double?>("TalkBackValue"); }
            set { SetValue("TalkBackValue", value); }
        }
        #endregion

        #region Desktop microphone
        public bool IsDesktopMicVisible
        {
            // True only when the desktop microphone is selected. It is set from the configuration
            // overload and again whenever a delta reports a new microphone selection.
            get { return GetValue<bool>("IsDesktopMicVisible"); }
            set { SetValue("IsDesktopMicVisible", value); }
        }

        public double DesktopMicMinimum
        {
            get { return GetValue<double>("DesktopMicMinimum"); }
            set { SetValue("DesktopMicMinimum", value); }
        }

        public double DesktopMicMaximum
        {
            get { return GetValue<double>("DesktopMicMaximum"); }
            set { SetValue("DesktopMicMaximum", value); }
        }

        public double? DesktopMicValue
        {
            get { return GetValue<double?>("DesktopMicValue"); }
            set { SetValue("DesktopMicValue", value); }
        }

        #endregion

        #region Headset microphone
        public double HeadsetMicMinimum
        {
            // Headset and desktop microphones share the same InterCom minimum and maximum, taken
            // from the measurement settings rather than from the configuration.
            get { return GetValue<double>("HeadsetMicMinimum"); }
            set { SetValue("HeadsetMicMinimum", value); }
        }
        public double HeadsetMicMaximum
        {
            get { return GetValue<double>("HeadsetMicMaximum"); }
            set { SetValue("HeadsetMicMaximum", value); }
        }
        public double? HeadsetMicValue
        {
            get { return GetValue<double?>("HeadsetMicValue"); }
            set { SetValue("HeadsetMicValue", value); }
        }

        #endregion

        #region For SDA

        #region Source A
        /// <summary>
        /// If Source A is enabled.
        /// </summary>
        public bool SourceAEnabled
        {
            // Never set on its own: EnableSourceAB writes Source A and Source B together, so the
            // two flags always agree.
            get { return GetValue<bool>("SourceAEnabled"); }
            set { SetValue("SourceAEnabled", value); }
        }
        /// <summary>
        /// Minimum level of Source A.
        /// </summary>
        public double SourceAMinimum
        {
            get { return GetValue<double>("SourceAMinimum"); }
            set { SetValue("SourceAMinimum", value); }
        }
        /// <summary>
        /// Maximum level of Source A.
        /// </summary>
        public double SourceAMaximum
        {
            get { return GetValue<double>("SourceAMaximum"); }
            set { SetValue("SourceAMaximum", value); }
        }
        /// <summary>
        /// Current level of Source A.
        /// </summary>
        public double? SourceAValue
        {
            get { return GetValue<double?>("SourceAValue"); }
            set { SetValue("SourceAValue", value); }
        }
        #endregion

        #region Source B
        /// <summary>
        /// If Source B is enabled.
        /// </summary>
        public bool SourceBEnabled
        {
            get { return GetValue<bool>("SourceBEnabled"); }
            set { SetValue("SourceBEnabled", value); }
        }
        /// <summary>
        /// Minimum level of Source B.
        /// </summary>
        public double SourceBMinimum
        {
            get { return GetValue<double>("SourceBMinimum"); }
            set { SetValue("SourceBMinimum", value); }
        }
        /// <summary>
        /// Maximum level of Source B.
        /// </summary>
        public double SourceBMaximum
        {
            get { return GetValue<double>("SourceBMaximum"); }
            set { SetValue("SourceBMaximum", value); }
        }
        /// <summary>
        /// Current level of Source B.
        /// </summary>
        public double? SourceBValue
        {
            get { return GetValue<double?>("SourceBValue"); }
            set { SetValue("SourceBValue", value); }
        }
        #endregion

        #endregion


        /// <summary>
        /// Performs UpdateControl on a configuration object - NB! the configuration MUST
        /// represent the current settings of the measurement.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // The base update runs even when either argument is null; only the work of this class
            // is skipped by the guard below.
            base.UpdateControl(measSettings, deltaMeasSettings);

            if (measSettings == null || deltaMeasSettings == null)
                return;

            // -Updateing mic limits if the change makes an impact
            if (deltaMeasSettings.Audiometer.HasValue)
            {
                // A change of audiometer can change the InterCom microphone limits, so both
                // microphone ranges are refreshed from the full settings.
                UpdateMicLimitsFromMeasurementSettings(measSettings);
            }

            // Each block below follows the same pattern: a value is applied only when the delta
            // reports it as new, so properties absent from the delta keep what they had.
            if (MeasurementSettingsHelper.NewValueMonitorChannel(deltaMeasSettings, Channel.Channel1))
            {
                int val = MeasurementSettingsHelper.GetValueMonitorChannel(deltaMeasSettings, Channel.Channel1);
                // The int level is implicitly widened to the nullable double bound to the slider.
                Channel1Value = val;
            }

            if (MeasurementSettingsHelper.NewValueMonitorChannel(deltaMeasSettings, Channel.Channel2))
            {
                int val = MeasurementSettingsHelper.GetValueMonitorChannel(deltaMeasSettings, Channel.Channel2);
                Channel2Value = val;
            }

            if (MeasurementSettingsHelper.NewValueTalkback(deltaMeasSettings))
            {
                int val = MeasurementSettingsHelper.GetValueTalkback(deltaMeasSettings);
                TalkBackValue = val;
            }

            if (MeasurementSettingsHelper.NewValueMicrophoneSelection(deltaMeasSettings))
            {
                // The limits and visibility are read from the full measSettings, not the delta.
                // UpdateMicVisibility throws for any selection other than headset or desktop.
                UpdateMicLimitsFromMeasurementSettings(measSettings);
                UpdateMicVisibility(measSettings.InterCom.MicrophoneSelection);
            }

            if (MeasurementSettingsHelper.NewValueHeadsetMicrophone(deltaMeasSettings))
            {
                int val = MeasurementSettingsHelper.GetValueHeadsetMicrophone(deltaMeasSettings);
                HeadsetMicValue = val;
            }

            if (MeasurementSettingsHelper.NewValueDesktopMicrophone(deltaMeasSettings))
            {
                int val = MeasurementSettingsHelper.GetValueDesktopMicrophone(deltaMeasSettings);
                DesktopMicValue = val;
            }

            if (MeasurementSettingsHelper.NewValueSourceA(deltaMeasSettings))
            {
                int val = MeasurementSettingsHelper.GetValueSourceA(deltaMeasSettings);
                SourceAValue = val;
            }

            if (MeasurementSettingsHelper.NewValueSourceB(deltaMeasSettings))
            {
                int val = MeasurementSettingsHelper.GetValueSourceB(deltaMeasSettings);
                SourceBValue = val;
            }

            // Checks the service-wide current TM rather than _ownerTm, and recalculates on every
            // call, not only when the delta touches the sound source. Outside SDA, the sources
            // keep their existing enabled state.
            if (AudService.Instance.Configuration.RuntimeState.CurrentTM == TM.SDA)
            {
                EnableOrDisableSourceAB(measSettings);
            }

            if (MeasurementSettingsHelper.NewValueMonitorOnChannel(deltaMeasSettings, Channel.Channel1))
            {
                // Unlike the click handlers, which only request a change, this is where the
                // channel's enabled flag actually follows the device state.
                Channel1Enabled = MeasurementSettingsHelper.GetValueMonitorOnChannel(deltaMeasSettings, Channel.Channel1);
            }

            if (MeasurementSettingsHelper.NewValueMonitorOnChannel(deltaMeasSettings, Channel.Channel2))
            {
                Channel2Enabled = MeasurementSettingsHelper.GetValueMonitorOnChannel(deltaMeasSettings, Channel.Channel2);
            }

            if (MeasurementSettingsHelper.NewValueTalkbackOn(deltaMeasSettings))
            {
                // Only place TalkBackEnabled changes after construction, so a talkback click takes
                // effect in the UI only once the resulting delta arrives here.
                TalkBackEnabled = MeasurementSettingsHelper.GetValueTalkbackOn(deltaMeasSettings);

            }

            // Labels are recomputed only when a signal type or input channel changes in the delta;
            // other updates leave Channel1Text and Channel2Text untouched.
            if (deltaMeasSettings.MeasCond.SignalType1.HasValue || deltaMeasSettings.MeasCond.SignalType2.HasValue ||
                deltaMeasSettings.MeasCond.InputChannelNo1.HasValue || deltaMeasSettings.MeasCond.InputChannelNo2.HasValue)
            {
                // Reads _config, so a delta of this kind before SetConfiguration has been called
                // would fail with a null reference. These four audiometer models get stimulus/mask
                // labels instead of CH1/CH2.
                if (_config.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Cyrotia_Itera_II ||
                    _config.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Cyrotia_Itera_II_USB ||
                    _config.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Cyrotia_Astera_II ||
                    _config.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.Cyrotia_Astera_II_USB)
                {
                    Channel1Text = Lang.StimText();

                    if (MeasurementSettingsHelper.NewValueSignal(deltaMeasSettings, Channel.Channel2))
                    {
                        // Channel 2 shows the mask label when the current conditions and tone
                        // point make it a masking channel, otherwise the second-stimulus label.
                        Channel2Text = MeasCondHelper.IsMasking(measSettings.MeasCond, measSettings.TonePoint) ? Lang.MaskText() : Lang.Stim2Text();
                    }
                }
                else
                {
                    // All other audiometers always get the generic channel labels, whatever the
                    // signal types are.
                    Channel1Text = Lang.Channel1Text();
                    Channel2Text = Lang.Channel2Text();
                }
            }
        }

        /// <summary>
        /// Reads ranges from the argument rather than _config and does not store it. If this is
        /// called with a different configuration, slider ranges and the step sizes used by the
        /// handlers can come from different objects.
        /// </summary>
        public override void UpdateControl(BriteMex.Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            base.UpdateControl(config);

            if (config == null)
                return;

            IMonitoringAndLevels monitoringAndLevels = config.PluginConfiguration.MonitoringAndLevels;

            // Uses the passed-in configuration, but the speech/tone choice still depends on the
            // owner TM fixed at construction.
            ILevel level1 = GetConfigMonitoringLevel(config, Channel.Channel1);
            ILevel level2 = GetConfigMonitoringLevel(config, Channel.Channel2);

            Channel1Minimum = level1.MinValue;
            Channel1Maximum = level1.MaxValue;

            Channel2Minimum = level2.MinValue;
            Channel2Maximum = level2.MaxValue;

            TalkBackMinimum = monitoringAndLevels.Talkback.MinValue;
            TalkBackMaximum = monitoringAndLevels.Talkback.MaxValue;

            // Source ranges follow the configuration's speech sound source. For any source not
            // listed, the default branch leaves the previous Source A/B ranges in place.
            switch (config.SpeechMeasurementSettings.SoundSourceSelection)
            {
                case SoundSource.CD:
                    SourceAMinimum = monitoringAndLevels.CDSourceLevels.SourceA.MinValue;
                    SourceAMaximum = monitoringAndLevels.CDSourceLevels.SourceA.MaxValue;
                    SourceBMinimum = monitoringAndLevels.CDSourceLevels.SourceB.MinValue;
                    SourceBMaximum = monitoringAndLevels.CDSourceLevels.SourceB.MaxValue;
                    break;
                case SoundSource.File:
                    SourceAMinimum = monitoringAndLevels.FileSourceLevels.SourceA.MinValue;
                    SourceAMaximum = monitoringAndLevels.FileSourceLevels.SourceA.MaxValue;
                    SourceBMinimum = monitoringAndLevels.FileSourceLevels.SourceB.MinValue;
                    SourceBMaximum = monitoringAndLevels.FileSourceLevels.SourceB.MaxValue;
                    break;
                case SoundSource.LineIn:
                    SourceAMinimum = monitoringAndLevels.LineInSourceLevels.SourceA.MinValue;
                    SourceAMaximum = monitoringAndLevels.LineInSourceLevels.SourceA.MaxValue;
                    SourceBMinimum = monitoringAndLevels.LineInSourceLevels.SourceB.MinValue;
                    SourceBMaximum = monitoringAndLevels.LineInSourceLevels.SourceB.MaxValue;
                    break;
                default:
                    break;
            }

            // Visibility here follows the general measurement settings' microphone choice; an
            // unsupported value throws and stops the rest of the update.
            UpdateMicVisibility(config.GeneralMeasurementSettings.MicrophoneSelection);
        }

        /// <summary>
        /// Only place _config is assigned, so it must run before user input or signal changes reach
        /// the handlers that read it.
        /// </summary>
        internal void SetConfiguration(IConfiguration value)
        {
            _config = value;
            UpdateControl(_config);
        }

        /// <summary>
        /// Four cases: a speech TM returns the speech level for channel 1 or 2, and a non-speech TM
        /// returns the tone level for channel 1, with the final line as the fallback. Any channel
        /// value other than Channel1 falls through to the channel 2 definitions, so a non-speech TM
        /// with Channel2 ends at MonitoringChannel2Tone.
        /// </summary>
        private ILevel GetConfigMonitoringLevel(IConfiguration configParam, Channel channel)
        {
            bool spTest = EnumUtil.IsSpeechTest(_ownerTm);
            if (channel == Channel.Channel1 && spTest)
                return configParam.PluginConfiguration.MonitoringAndLevels.MonitoringChannel1Speech;

            if (channel == Channel.Channel2 && spTest)
                return configParam.PluginConfiguration.MonitoringAndLevels.MonitoringChannel2Speech;

            if (channel == Channel.Channel1 && !spTest)
                return configParam.PluginConfiguration.MonitoringAndLevels.MonitoringChannel1Tone;

            return configParam.PluginConfiguration.MonitoringAndLevels.MonitoringChannel2Tone;
        }

        /// <summary>
        /// Both microphones get identical limits; if InterCom reports min -10 and max 10, both the
        /// headset and the desktop slider span -10 to 10.
        /// </summary>
        private void UpdateMicLimitsFromMeasurementSettings(IMeasurementSettings measSettings)
        {
            HeadsetMicMinimum = measSettings.InterCom.MicLevelMin;
            HeadsetMicMaximum = measSettings.InterCom.MicLevelMax;

            DesktopMicMinimum = measSettings.InterCom.MicLevelMin;
            DesktopMicMaximum = measSettings.InterCom.MicLevelMax;
        }

        /// <summary>
        /// Only the desktop slider's visibility is controlled; nothing here hides the headset
        /// controls. Any other enum value throws, with the value formatted invariantly into the
        /// message.
        /// </summary>
        private void UpdateMicVisibility(MicrophoneSelection microphoneSelection)
        {
            switch (microphoneSelection)
            {
                case MicrophoneSelection.HeadsetMicrophone:
                    IsDesktopMicVisible = false;
                    break;
                case MicrophoneSelection.DesktopMicrophone:
                    IsDesktopMicVisible = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, "Unsupported Microphone Selection : {0}", microphoneSelection));
            }
        }

        /// <summary>
        /// CD and LineIn always enable both sources; File enables them only when word lists are not
        /// used, so a File test with word lists disables A and B. This reads the measurement
        /// settings' sound source, while step sizes come from the configuration's speech settings.
        /// </summary>
        private void EnableOrDisableSourceAB(IMeasurementSettings ms)
        {
            switch (ms.MeasCond.SoundSourceSelection)
            {
                case SoundSource.CD:
                case SoundSource.LineIn:
                    EnableSourceAB(true);
                    break;
                case SoundSource.File:
                    EnableSourceAB(!ms.UsingWordLists);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown SoundSource: " + ms.MeasCond.SoundSourceSelection);
            }
        }

        private void EnableSourceAB(bool enable)
        {
            // Chained assignment gives both properties the same value in one step.
            SourceAEnabled = SourceBEnabled = enable;
        }

        /// <summary>
        /// The argument chooses A (true) or B (false); the sound source chooses which set of level
        /// definitions supplies the step size.
        /// </summary>
        private int GetStepSizeForSourceAB(bool sourceA)
        {
            var monitoringAndLevels = _config.PluginConfiguration.MonitoringAndLevels;
            switch (_config.SpeechMeasurementSettings.SoundSourceSelection)
            {
                case SoundSource.CD:
                    return sourceA ? monitoringAndLevels.CDSourceLevels.SourceA.StepSize : monitoringAndLevels.CDSourceLevels.SourceB.StepSize;
                case SoundSource.File:
                    return sourceA ? monitoringAndLevels.FileSourceLevels.SourceA.StepSize : monitoringAndLevels.FileSourceLevels.SourceB.StepSize;
                case SoundSource.LineIn:
                    return sourceA ? monitoringAndLevels.LineInSourceLevels.SourceA.StepSize : monitoringAndLevels.LineInSourceLevels.SourceB.StepSize;
                default:
                    throw new ArgumentOutOfRangeException("Unknown SoundSource: " + _config.SpeechMeasurementSettings.SoundSourceSelection);
            }
        }

        /// <summary>
        /// Each method looks up one key through the shared ResourceManager, using the current UI
        /// culture, and throws instead of returning null when the key is missing, so a missing
        /// resource surfaces at the label update.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            #region Implementation

            /// <summary>
            /// Gets the string associated with the key Channel1Text.
            /// </summary>
            public static string Channel1Text()
            {
                // GetString returns null for a missing key rather than throwing, hence the
                // explicit check.
                string probe = _rm.GetString("Channel1Text");
                if (probe == null)
                    throw new InvalidOperationException("Could not find string resource with key: Channel1Text");
                return probe;
            }

            /// <summary>
            /// Gets the string associated with the key Channel2Text.
            /// </summary>
            public static string Channel2Text()
            {
                string probe = _rm.GetString("Channel2Text");
                if (probe == null)
                    throw new InvalidOperationException("Could not find string resource with key: Channel2Text");
                return probe;
            }

            /// <summary>
            /// Gets the string associated with the key StimText.
            /// </summary>
            public static string StimText()
            {
                string probe = _rm.GetString("StimText");
                if (probe == null)
                    throw new InvalidOperationException("Could not find string resource with key: StimText");
                return probe;
            }

            /// <summary>
            /// Gets the string associated with the key Stim2Text.
            /// </summary>
            public static string Stim2Text()
            {
                string probe = _rm.GetString("Stim2Text");
                if (probe == null)
                    throw new InvalidOperationException("Could not find string resource with key: Stim2Text");
                return probe;
            }

            /// <summary>
            /// Gets the string associated with the key MaskText.
            /// </summary>
            public static string MaskText()
            {
                string probe = _rm.GetString("MaskText");
                if (probe == null)
                    throw new InvalidOperationException("Could not find string resource with key: MaskText");
                return probe;
            }
            /// <summary>
            /// The resource base name is this view model's full type name, looked up in the
            /// assembly that contains MonitorLevelVm; a namespace or class rename must be matched
            /// here.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(
                    "BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common.MonitorLevelVm",
                    typeof(MonitorLevelVm).Assembly);
        #endregion
        }

    }
}
