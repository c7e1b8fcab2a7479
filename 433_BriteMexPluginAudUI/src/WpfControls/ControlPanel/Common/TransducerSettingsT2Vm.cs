using System.Windows.Input;
using BriteMex.Plugin.Aud.Logic;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    /// <summary>
    /// View model of the transducer settings t2 control.
    /// </summary>
    public class TransducerSettingsT2Vm : UpdateControlViewModelBase
    {
        /// <summary>
        /// Constructor method for transducer settings t2 viewmodel.
        /// </summary>
        public TransducerSettingsT2Vm()
        {
            // The command parameter must be a TransducerSelection value, bound from each
            // transducer button.
            TransducerSelectionClickedCommand = new DelegateCommand<TransducerSelection>(ExecuteTransducerSelectionClickedCommand);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the selected transducer that will be routed to acoustic
        /// stimulus channel.
        /// </summary>
        public TransducerSelection SelectedTransducer
        {
            get { return GetValue<TransducerSelection>("SelectedTransducer"); }
            set { SetValue<TransducerSelection>("SelectedTransducer", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether insert phone button shold be enabled.
        /// </summary>
        public bool IsInsertPhoneEnabled
        {
            get { return GetValue<bool>("IsInsertPhoneEnabled"); }
            set { SetValue<bool>("IsInsertPhoneEnabled", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether phone button should be enabled.
        /// </summary>
        public bool IsPhoneEnabled
        {
            get { return GetValue<bool>("IsPhoneEnabled"); }
            set { SetValue<bool>("IsPhoneEnabled", value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets or sets the transducer selection command.
        /// </summary>
        public ICommand TransducerSelectionClickedCommand
        {
            get { return GetValue<ICommand>("TransducerSelectionClickedCommand"); }
            set { SetValue<ICommand>("TransducerSelectionClickedCommand", value); }
        }

        /// <summary>
        /// Executes the routing command.
        /// </summary>
        /// <param name="transducer"> The selected transducer.</param>
        private void ExecuteTransducerSelectionClickedCommand(TransducerSelection transducer)
        {
            // The chosen transducer is always sent against the right channel.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.Transducer, transducer, Channel.RightChannel)));
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Method which updates this view model with the active configuration.
        /// </summary>
        /// <param name="config">Active configuration.</param>
        public override void UpdateControl(IConfiguration config)
        {
            // The base update runs first so shared state is refreshed before the transducer
            // selection is read.
            base.UpdateControl(config);

            // config is dereferenced without a null check, so callers must pass a non-null
            // configuration.
            SelectedTransducer = config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.T2ACTransducer;
            // Button enablement is worked out after the selection is set, from the same
            // configuration.
            VerifyTransducers(config);
        }
        #endregion

        #region private methods

        /// <summary>
        /// Method that sets selected transducer button in correct enabled/disabled state.
        /// </summary>
        /// <param name="config">Active configuration.</param>
        private void VerifyTransducers(IConfiguration config)
        {
            // Without device capabilities the enabled flags keep their previous values.
            if (null == config.RuntimeState.DeviceCapabilities)
            {
                return;
            }

            // The insert phone and bone conductor setup, the manual-entry flag and the feature
            // licence all decide whether a transducer button may be used.
            IsInsertPhoneEnabled = MeasurementSettingsHelper.VerifyTransducer(
                                                   config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone,
                                                   config.PluginConfiguration.AdvancedTransducerSetup.BoneConductor,
                                                   TransducerSelection.ReceiverInCanal,
                                                   config,
                                                   config.GeneralMeasurementSettings.ManualEntry, AudService.Instance.FeatureLicenseCntrl);

            IsPhoneEnabled = MeasurementSettingsHelper.VerifyTransducer(
                                                   config.PluginConfiguration.AdvancedTransducerSetup.InsertPhone,
                                                   config.PluginConfiguration.AdvancedTransducerSetup.BoneConductor,
                                                   TransducerSelection.Receiver,
                                                   config,
                                                   config.GeneralMeasurementSettings.ManualEntry, AudService.Instance.FeatureLicenseCntrl);
           
        }

        #endregion
    }
}
