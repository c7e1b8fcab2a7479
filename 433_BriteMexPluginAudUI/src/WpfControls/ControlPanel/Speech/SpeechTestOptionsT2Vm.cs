/*
 * Combines the stimulus, step-size, transducer and test-input panels of the speech test into one
 * view model, and owns the stimulus-on, stimulus-lock and tracking toggles. Commands raised by the
 * child view models are forwarded unchanged through this object's own RaiseCommand, so a listener
 * only needs to subscribe here. The three toggle commands never change their bound flags directly.
 * They raise a request for the opposite state, and the flags follow only when UpdateControl later
 * receives a measurement-settings delta that reports the new value.
 */
using System;
using System.Windows.Data;

using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    public class SpeechTestOptionsT2Vm : UpdateControlViewModelBase
    {
        /// <summary>
        /// showStimulusControls only sets a visibility flag for the view. The test-input view model
        /// is always created and its commands are always forwarded, but it is registered for
        /// settings updates only when showInputControls is true.
        /// </summary>
        public SpeechTestOptionsT2Vm(bool showStimulusControls = true, bool showInputControls = true)
        {
            ShowStimulusControls = showStimulusControls;

            SignalSettingsT2ViewModel = new SignalSettingsT2Vm();
            SignalSettingsT2ViewModel.Command += ExecuteCommand;

            StepSizeViewModel = new StepSizeVm(false);
            StepSizeViewModel.Command += ExecuteCommand;

            TransducerSettingsT2ViewModel = new TransducerSettingsT2Vm();
            TransducerSettingsT2ViewModel.Command += ExecuteCommand;

            TestInputControlViewModel = new TestInputControlVm(showInputControls);
            TestInputControlViewModel.Command += ExecuteCommand;

            AddUpdateControlViewModel(StepSizeViewModel);
            AddUpdateControlViewModel(SignalSettingsT2ViewModel);
            AddUpdateControlViewModel(TransducerSettingsT2ViewModel);

            if (showInputControls)
            {
                AddUpdateControlViewModel(TestInputControlViewModel);
            }

            StimOnClickedCommand = new DelegateCommand(ExecuteStimOnClickedCommand);
            StimLockClickedCommand = new DelegateCommand(ExecuteStimLockClickedCommand);
            TrackingClickedCommand = new DelegateCommand(ExecuteTrackingClickedCommand);
        }

        #region Properties
        public SignalSettingsT2Vm SignalSettingsT2ViewModel
        {
            get;
            set;
        }

        public StepSizeVm StepSizeViewModel
        {
            get;
            set;
        }

        public TransducerSettingsT2Vm TransducerSettingsT2ViewModel
        {
            get;
            set;
        }

        public TestInputControlVm TestInputControlViewModel { get; set; }

        #endregion

        #region Commands

        public System.Windows.Input.ICommand StimOnClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("StimOnClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("StimOnClickedCommand", value); }
        }

        /// <summary>
        /// For example, with IsSpeechStimOn false, a click requests continuous measurement on the
        /// left channel with value true. The flag stays false until UpdateControl sees a new
        /// left-channel continuous value in a delta.
        /// </summary>
        void ExecuteStimOnClickedCommand()
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.MeasurementContinuous, !IsSpeechStimOn, Channel.Left)));
        }

        public System.Windows.Input.ICommand StimLockClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("StimLockClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("StimLockClickedCommand", value); }
        }

        /// <summary>
        /// Requests the inverse of the current stimulus lock; IsStimLockEnabled changes only
        /// through a later settings delta.
        /// </summary>
        void ExecuteStimLockClickedCommand()
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.StimulusLockChanged, !IsStimLockEnabled)));
        }

        public System.Windows.Input.ICommand TrackingClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("TrackingClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("TrackingClickedCommand", value); }
        }

        /// <summary>
        /// Requests the inverse of the current tracking state, again without changing
        /// IsTrackingEnabled locally.
        /// </summary>
        void ExecuteTrackingClickedCommand()
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.TrackingChanged, !IsTrackingEnabled)));
        }
        #endregion

        #region Visibilty

        public bool ShowStimulusControls
        {
            get { return GetValue<bool>("ShowStimulusControls"); }
            private set { SetValue<bool>("ShowStimulusControls", value); }
        }
        #endregion

        #region Binding Properties

        /// <summary>
        /// Mirrors the left channel's continuous-measurement state; this class reads no
        /// right-channel value for it.
        /// </summary>
        public bool IsSpeechStimOn
        {
            get { return GetValue<bool>("IsSpeechStimOn"); }
            set { SetValue<bool>("IsSpeechStimOn", value); }
        }

        public bool IsStimLockEnabled
        {
            get { return GetValue<bool>("IsStimLockEnabled"); }
            set { SetValue<bool>("IsStimLockEnabled", value); }
        }

        public bool IsTrackingEnabled
        {
            get { return GetValue<bool>("IsTrackingEnabled"); }
            set { SetValue<bool>("IsTrackingEnabled", value); }
        }

        #endregion
        #region Implementation

        /// <summary>
        /// The base update runs first. Each flag is then overwritten only when the delta marks its
        /// value as new, so values absent from the delta keep their last reported state.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            if(MeasurementSettingsHelper.NewValueContinuous(deltaMeasSettings, Channel.Left))
            {
                bool val = MeasurementSettingsHelper.GetValueContinuous(deltaMeasSettings, Channel.Left);
                IsSpeechStimOn = val;
            }

            if (MeasurementSettingsHelper.NewValueStimLock(deltaMeasSettings))
            {
                bool val = MeasurementSettingsHelper.GetValueStimLock(deltaMeasSettings);
                IsStimLockEnabled = val;
            }

            if (MeasurementSettingsHelper.NewValueTracking(deltaMeasSettings))
            {
                bool val = MeasurementSettingsHelper.GetValueTracking(deltaMeasSettings);
                IsTrackingEnabled = val;
            }
        }

        /// <summary>
        /// Keeps the configuration and pushes it through the base class's configuration overload of
        /// UpdateControl, which this class does not override.
        /// </summary>
        internal void SetConfiguration(IConfiguration config)
        {
            _config = config;

            UpdateControl(_config);
        }

        /// <summary>
        /// Shared handler for all four child view models. The event arguments are passed on as
        /// received, so the command ID and parameters set by the child reach the listener
        /// unchanged.
        /// </summary>
        void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }

        #endregion

        #region Fields
        IConfiguration _config;
        #endregion
    }
}
