/*
 * Backs the first speech test-options panel, which holds stim lock, tracking and aided-condition
 * controls plus two child view models for step size and speech measurement type. User actions
 * become CPCommandDescriptor commands sent through RaiseCommand. Commands raised by the children
 * are forwarded unchanged along the same path, so a listener on this view model sees all of them.
 * The toggle commands ask for the opposite of the current state rather than flipping it locally.
 * The bound flags change only when UpdateControl receives a delta that marks them as new.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorsaVel.CommonControls;
using NorsaVel.WpfMvvm;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class SpeechTestOptionsT1Vm : UpdateControlViewModelBase
    {
        /// <summary>
        /// All three flags default to true. showMeasurementTypes is not stored here but passed to
        /// the measurement-type child.
        /// </summary>
        public SpeechTestOptionsT1Vm(bool showAided = true, bool showMeasurementTypes = true, bool showStimLock = true)
        {
            IsAidedSelectorVisible = showAided;
            IsStimLockVisible = showStimLock;
            StepSizeViewModel = new StepSizeVm(true);
            SpeechMeasurementTypeControlViewModel = new SpeechMeasurementTypeControlVm(showMeasurementTypes);

            // These subscriptions are what let child commands reach this view model's listeners
            // through ExecuteCommand.
            StepSizeViewModel.Command += ExecuteCommand;
            SpeechMeasurementTypeControlViewModel.Command += ExecuteCommand;

            StimLockClickedCommand = new DelegateCommand(ExecuteStimLockClickedCommand);
            TrackingClickedCommand = new DelegateCommand(ExecuteTrackingClickedCommand);
            AidedConditionCommand = new DelegateCommand<SelectionChangedEventArgs>(ExecuteAidedConditionCommand);

            AddUpdateControlViewModel(StepSizeViewModel);
            AddUpdateControlViewModel(SpeechMeasurementTypeControlViewModel);
        }

        /// <summary>
        /// Passes the child's event args on as they are, keeping the child's command ID and
        /// payload.
        /// </summary>
        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }

        public ICommand StimLockClickedCommand
        {
            get { return GetValue<ICommand>("StimLockClickedCommand"); }
            set { SetValue("StimLockClickedCommand", value); }
        }

        private void ExecuteStimLockClickedCommand()
        {
            // Requests the inverse of the current flag; for example, false sends STIMLOCK with
            // true. IsStimLockEnabled itself waits for the settings update.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.STIMLOCK, !IsStimLockEnabled)));
        }

        public ICommand TrackingClickedCommand
        {
            get { return GetValue<ICommand>("TrackingClickedCommand"); }
            set { SetValue("TrackingClickedCommand", value); }
        }

        private void ExecuteTrackingClickedCommand()
        {
            // Same pattern as stim lock: sends SPEECH_TRACKING with the negated IsTrackingEnabled.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SPEECH_TRACKING, !IsTrackingEnabled)));
        }

        public ICommand AidedConditionCommand
        {
            get { return GetValue<ICommand>("AidedConditionCommand"); }
            set { SetValue("AidedConditionCommand", value); }
        }

        private void ExecuteAidedConditionCommand(SelectionChangedEventArgs selectionChangedArgs)
        {
            // Acts only when exactly one item was added, so clearing the selection or a multi-item
            // change sends nothing. The added item is passed on as it is, not converted to
            // AidedCondition.
            if (selectionChangedArgs.AddedItems != null && selectionChangedArgs.AddedItems.Count == 1)
            {
                RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.AIDED_CONDITION, selectionChangedArgs.AddedItems[0])));
            }
        }

        /// <summary>
        /// Is StimLock enabled
        /// </summary>
        public bool IsStimLockEnabled
        {
            get
            {
                return GetValue<bool>("IsStimLockEnabled");
            }
            set { SetValue("IsStimLockEnabled", value); }
        }

        public bool IsStimLockVisible
        {
            get { return GetValue<bool>("IsStimLockVisible"); }
            set { SetValue("IsStimLockVisible", value); }
        }

        public bool IsTrackingEnabled
        {
            get
            {
                return GetValue<bool>("IsTrackingEnabled");
            }
            set { SetValue("IsTrackingEnabled", value); }
        }

        public AidedCondition SelectedAidedCondition
        {
            get { return GetValue<AidedCondition>("SelectedAidedCondition"); }
            set { SetValue("SelectedAidedCondition", value); }
        }

        public bool IsAidedSelectorVisible
        {
            get { return GetValue<bool>("IsAidedSelectorVisible"); }
            set { SetValue("IsAidedSelectorVisible", value); }
        }

        public StepSizeVm StepSizeViewModel { get; set; }
        public SpeechMeasurementTypeControlVm SpeechMeasurementTypeControlViewModel { get; set; }

        /// <summary>
        /// Each of the three values is taken from the delta and applied only when the delta flags
        /// it as new. Values that are not flagged keep their current state, and the base update
        /// runs before any of them.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);


            if (Logic.MeasurementSettingsHelper.NewValueStimLock(deltaMeasSettings))
            {
                var newValue = Logic.MeasurementSettingsHelper.GetValueStimLock(deltaMeasSettings);
                IsStimLockEnabled = newValue;
            }

            if (Logic.MeasurementSettingsHelper.NewValueTracking(deltaMeasSettings))
            {
                var newValue = Logic.MeasurementSettingsHelper.GetValueTracking(deltaMeasSettings);
                IsTrackingEnabled = newValue;
            }

            if (Logic.MeasurementSettingsHelper.NewValueAidedCondition(deltaMeasSettings))
            {
                var newValue = Logic.MeasurementSettingsHelper.GetValueAidedCondition(deltaMeasSettings);
                SelectedAidedCondition = newValue;
            }

        }
    }
}
