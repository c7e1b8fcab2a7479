/*
 * Backs the Bekesy test-options panel. Most option buttons write straight to the Bekesy
 * measurement settings or the Bekesy test handler reached through AudService; the signal-type
 * button raises a command instead. The bound flags are refreshed only when UpdateControl or
 * SetConfiguration pushes settings back in. The exception is the extended-level-range flag, which
 * follows the handler's warning setting through its change event. Both the measurement-settings
 * update and the configuration update set the pulsed and steady flags, and whichever runs last
 * decides them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Bekesy
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class BekesyTestOptionsVm : UpdateControlViewModelBase
    {
        #region Properties

        public bool IsAutoSwitchEarsEnabled { get { return GetValue<bool>("IsAutoSwitchEarsEnabled"); } private set { SetValue("IsAutoSwitchEarsEnabled", value); } }
        public bool IsPulsed { get { return GetValue<bool>("IsPulsed"); } private set { SetValue("IsPulsed", value); } }
        public bool IsSteady { get { return GetValue<bool>("IsSteady"); } private set { SetValue("IsSteady", value); } }
        public bool IsPulsedSourcePictureVisible { get { return GetValue<bool>("IsPulsedSourcePictureVisible"); } private set { SetValue("IsPulsedSourcePictureVisible", value); } }
        public bool IsSteadySourcePictureVisible { get { return GetValue<bool>("IsSteadySourcePictureVisible"); } private set { SetValue("IsSteadySourcePictureVisible", value); } }
        /// <summary>
        /// Holds the inverse of BekesyTestHandler.WarnIfLoudFixedFrequency, refreshed at
        /// construction and on each change event.
        /// </summary>
        public bool ExtendedLevelRangeEnabled { get { return GetValue<bool>("ExtendedLevelRangeEnabled"); } private set { SetValue<bool>("ExtendedLevelRangeEnabled", value); } }
        public BekesyFreqControl SelectedFrequency { get { return GetValue<BekesyFreqControl>("SelectedFrequency"); } private set { SetValue("SelectedFrequency", value); } }
        public ICommand AutoSwitchEarsCommand { get; set; }
        public ICommand FrequencyClickedCommand { get; set; }
        public ICommand SignalTypeClickedCommand { get; set; }
        public ICommand ExtendedLevelRangeCommand { get; set; }
         
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BekesyTestOptionsVm"/> class.
        /// </summary>
        public BekesyTestOptionsVm()
        {
            // Reads the current warning setting once before subscribing, so the flag is valid even
            // before any change event fires.
            UpdateWarnIfLoudFixedFrequencyButton(this, EventArgs.Empty);

            // Assume no changes to the service instance since we never exit the CP
            AudService.Instance.BekesyTestHandler.WarnIfLoudFixedFrequencyChanged += UpdateWarnIfLoudFixedFrequencyButton;
          
            AutoSwitchEarsCommand = new DelegateCommand<object>(ExecuteAutoSwitchEarsCommand);
            FrequencyClickedCommand = new DelegateCommand<BekesyFreqControl>(ExecuteFrequencyClickedCommand);
            SignalTypeClickedCommand = new DelegateCommand<string>(ExecuteSignalTypeClickedCommand);
            ExtendedLevelRangeCommand = new DelegateCommand<object>(ExecuteExtendedLevelRangeCommand);
        }

        

        /// <summary>
        /// Executes the frequency clicked command.
        /// </summary>
        private void ExecuteFrequencyClickedCommand(BekesyFreqControl freqControl)
        {
            // Only the configuration changes here; SelectedFrequency follows once the
            // configuration comes back through UpdateControl.
            AudService.Instance.Configuration.BekesyMeasurementSettings.FreqControl = freqControl;
        }

        /// <summary>
        /// Executes the AutoSwitch Ear Command.
        /// </summary>
        private void ExecuteAutoSwitchEarsCommand(Object param)
        {
            // The new value negates the bound flag rather than the stored setting, so a second
            // click before a refresh writes the same value again.
            AudService.Instance.Configuration.BekesyMeasurementSettings.SwitchEarsAutomatically = !IsAutoSwitchEarsEnabled;
        }

        /// <summary>
        /// Executes the signal type clicked command.
        /// </summary>
        private void ExecuteSignalTypeClickedCommand(string obj)
        {
            // bool.Parse throws FormatException for anything but "True" or "False" in any case.
            bool isPulsed = bool.Parse(obj);
            var eventArgs = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SignalTypeChanged, isPulsed));
            RaiseCommand(eventArgs);
        }

        /// <summary>
        /// Executes the extended level range command.
        /// </summary>
        private void ExecuteExtendedLevelRangeCommand(Object obj)
        {
            // Toggles the handler's warning setting; ExtendedLevelRangeEnabled changes only when
            // WarnIfLoudFixedFrequencyChanged fires. For example, a warning of true means the flag
            // is false; a click sets the warning to false, and the event then sets the flag to
            // true.
            AudService.Instance.BekesyTestHandler.WarnIfLoudFixedFrequency = !AudService.Instance.BekesyTestHandler.WarnIfLoudFixedFrequency;
        }

        private void UpdateWarnIfLoudFixedFrequencyButton(object sender, EventArgs e)
        {
            ExtendedLevelRangeEnabled = !AudService.Instance.BekesyTestHandler.WarnIfLoudFixedFrequency;
        }

        internal void SetConfiguration(IConfiguration value)
        {
            UpdateControl(value);
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            // Every present type other than Pulsed counts as steady, so IsPulsed and IsSteady are
            // always opposite.
            IsPulsed = measSettings.MeasCond.PresentType1 == BriteMex.Data.Audiogram.AudCommon.TPresentType.Pulsed;
            IsSteady = measSettings.MeasCond.PresentType1 != BriteMex.Data.Audiogram.AudCommon.TPresentType.Pulsed;
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            // Derives the same pair from BekesyMeasurementSettings.Pulsed, overwriting what a
            // measurement-settings update set.
            IsPulsed = config.BekesyMeasurementSettings.Pulsed;
            IsSteady = config.BekesyMeasurementSettings.Pulsed == false;
            IsAutoSwitchEarsEnabled = config.BekesyMeasurementSettings.SwitchEarsAutomatically;
            SelectedFrequency = config.BekesyMeasurementSettings.FreqControl;
            UpdateSourcePictures(config);
        }

        /// <summary>
        /// Updates source picture.
        /// </summary>
        /// <param name="config">The configuration.</param>
        private void UpdateSourcePictures(IConfiguration config)
        {
            // Outside fixed-frequency control, both pictures are hidden whatever AvgHlAudiogram
            // holds.
            if (config.BekesyMeasurementSettings.FreqControl != BekesyFreqControl.Fixed)
            {
                IsPulsedSourcePictureVisible = IsSteadySourcePictureVisible = false;
                return;
            }

            // In fixed mode, each picture shows only when AvgHlAudiogram names its signal type, so
            // at most one is visible.
            IsPulsedSourcePictureVisible = config.BekesyMeasurementSettings.AvgHlAudiogram == FixedFrequencySteadyPulsed.Pulsed;
            IsSteadySourcePictureVisible = config.BekesyMeasurementSettings.AvgHlAudiogram == FixedFrequencySteadyPulsed.Steady;
        }
    }
}
