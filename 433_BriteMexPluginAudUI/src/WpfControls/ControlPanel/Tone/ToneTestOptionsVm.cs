using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    /// <summary>
    /// The test options of the tone control panel: the step size, the pulsed tone switch and
    /// (ToneTestOptionsVm of the T1 panel, which has no quick-select section) the measurement
    /// type. Commands of the sections are passed on; the pulsed state is sent, not set, and
    /// follows the settings that come back (as in the MLD test options).
    /// </summary>
    public class ToneTestOptionsVm : UpdateControlViewModelBase
    {
        public ToneTestOptionsVm()
            : this(true)
        {
        }

        protected ToneTestOptionsVm(bool showMeasurementType)
        {
            StepSizeViewModel = new StepSizeVm(true);
            StepSizeViewModel.Command += ExecuteCommand;
            AddUpdateControlViewModel(StepSizeViewModel);

            if (showMeasurementType)
            {
                ToneMeasurementTypeViewModel = new ToneMeasurementTypeVm();
                ToneMeasurementTypeViewModel.Command += ExecuteCommand;
                AddUpdateControlViewModel(ToneMeasurementTypeViewModel);
            }

            PulsedClickCommand = new DelegateCommand(ExecutePulsedClickedCommand);
        }

        public StepSizeVm StepSizeViewModel { get; private set; }

        /// <summary>The measurement-type picker; null in the T2 panel, whose quick-select section holds it.</summary>
        public ToneMeasurementTypeVm ToneMeasurementTypeViewModel { get; private set; }

        public bool IsPulsed
        {
            get { return GetValue<bool>("IsPulsed"); }
            private set { SetValue("IsPulsed", value); }
        }

        public bool IsPulsedEnabled
        {
            get { return GetValue<bool>("IsPulsedEnabled"); }
            private set { SetValue("IsPulsedEnabled", value); }
        }

        public System.Windows.Input.ICommand PulsedClickCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("PulsedClickCommand"); }
            set { SetValue("PulsedClickCommand", value); }
        }

        private void ExecutePulsedClickedCommand()
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.PulsedSelectionChanged, !IsPulsed, null)));
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            RaiseCommand(e);
        }

        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            // Pulsed tones are offered only when the signals of both channels allow them.
            IsPulsedEnabled = EnumUtil.AllowPulsed(config.ToneMeasurementSettings.Channel1.Signal)
                              && EnumUtil.AllowPulsed(config.ToneMeasurementSettings.Channel2.Signal);
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            if (MeasurementSettingsHelper.NewValuePulsed(deltaMeasSettings))
            {
                IsPulsed = MeasurementSettingsHelper.GetValuePulsed(deltaMeasSettings);
            }
        }
    }

    /// <summary>
    /// The test options of the T2 tone panel: step size and pulsed tone; the measurement type is
    /// in the panel's quick-select section.
    /// </summary>
    public class ToneTestOptionsT2Vm : ToneTestOptionsVm
    {
        public ToneTestOptionsT2Vm()
            : base(false)
        {
        }
    }
}
