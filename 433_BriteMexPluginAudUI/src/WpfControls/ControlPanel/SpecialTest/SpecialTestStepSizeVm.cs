using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.SpecialTest
{
    /// <summary>
    /// View model for the step size of the special tests (MLD): a click is sent as a
    /// dBStepSpecialTest command; the shown step follows the MLD step size that comes back.
    /// </summary>
    public class SpecialTestStepSizeVm : UpdateControlViewModelBase
    {
        public SpecialTestStepSizeVm()
        {
            StepSizeClickedCommand = new DelegateCommand<StepSize>(StepSizeClickedCommandExecuted);
        }

        public System.Windows.Input.ICommand StepSizeClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("StepSizeClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("StepSizeClickedCommand", value); }
        }

        public StepSize SelectedStepSize
        {
            get { return GetValue<StepSize>("SelectedStepSize"); }
            set { SetValue<StepSize>("SelectedStepSize", value); }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            if (MeasurementSettingsHelper.NewValueStepSizeMLD(deltaMeasSettings))
            {
                SelectedStepSize = MeasurementSettingsHelper.GetValueStepSizeMLD(deltaMeasSettings);
            }
        }

        private void StepSizeClickedCommandExecuted(StepSize value)
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.dBStepSpecialTest, value)));
        }
    }
}
