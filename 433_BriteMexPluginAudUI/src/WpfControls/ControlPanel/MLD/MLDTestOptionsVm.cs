/*
 * Joins the step-size, special-test step-size and presentation-mode child view models, forwards
 * their commands and adds a pulsed toggle. The toggle does not flip IsPulsed itself. It raises
 * PulsedSelectionChanged with the wanted value, and IsPulsed changes only when later delta
 * measurement settings report a new pulsed value. IsPulsedEnabled is recomputed from the tone
 * channel signals on each configuration update.
 */
using System;
using System.Windows;
using NorsaVel.WpfMvvm;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.SpecialTest;
using BriteMex.Plugin.Aud.UI.WpfControls.Controls;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.MLD
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class MLDTestOptionsVm : UpdateControlViewModelBase
    {
        public SpecialTestStepSizeVm SpecialTestStepSizeViewModel { get; set; }
        public StepSizeVm StepSizeViewModel { get; set; }
        public PresentationModeControlVm PresentationModeViewModel { get; set; }

        public MLDTestOptionsVm()
        {
            this.SpecialTestStepSizeViewModel = new SpecialTestStepSizeVm();
            this.SpecialTestStepSizeViewModel.Command += ExecuteCommand;
            this.AddUpdateControlViewModel(this.SpecialTestStepSizeViewModel);

            this.StepSizeViewModel = new StepSizeVm(true);
            this.StepSizeViewModel.Command += ExecuteCommand;
            this.AddUpdateControlViewModel(this.StepSizeViewModel);

            this.PresentationModeViewModel = new PresentationModeControlVm();
            this.PresentationModeViewModel.Command += ExecuteCommand;
            this.AddUpdateControlViewModel(this.PresentationModeViewModel);

            this.PulsedClickCommand = new DelegateCommand(this.ExecutePulsedClickedCommand);
        }

        /// <summary>
        /// Private setter: only the delta-settings update writes it.
        /// </summary>
        public bool IsPulsed
        {
            get { return this.GetValue<bool>("IsPulsed"); }
            private set { this.SetValue("IsPulsed", value); }
        }

        /// <summary>
        /// True only when the signals of both tone channels allow pulsed presentation.
        /// </summary>
        public bool IsPulsedEnabled
        {
            get { return this.GetValue<bool>("IsPulsedEnabled"); }
            private set { this.SetValue("IsPulsedEnabled", value); }
        }

        public ICommand PulsedClickCommand
        {
            get { return this.GetValue<ICommand>("PulsedClickCommand"); }
            set { this.SetValue("PulsedClickCommand", value); }
        }

        private void ExecutePulsedClickedCommand()
        {
            // The argument is the opposite of the current state: with IsPulsed false the command
            // asks for true; the channel is null.
            this.RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.PulsedSelectionChanged, !this.IsPulsed, null)));
        }

        void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }

        internal void SetConfiguration(IConfiguration config)
        {
            // Takes the same path as a configuration update from the panel.
            this.UpdateControl(config);
        }

        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            // Reads ToneMeasurementSettings only; if either channel's signal disallows pulsed, the
            // toggle is disabled.
            var pulsedEnabled = EnumUtil.AllowPulsed(config.ToneMeasurementSettings.Channel1.Signal) && EnumUtil.AllowPulsed(config.ToneMeasurementSettings.Channel2.Signal);
            this.IsPulsedEnabled = pulsedEnabled;
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);

            // IsPulsed keeps its old value unless the delta reports a new pulsed value.
            if (MeasurementSettingsHelper.NewValuePulsed(deltaMeasSettings))
            {
                this.IsPulsed = MeasurementSettingsHelper.GetValuePulsed(deltaMeasSettings);
            }
        }

    }
}
