/*
 * Tracks the selected step size and turns a step-size click into a SetStepSize command request.
 * The click handler only raises the request; SelectedStepSize is written back by UpdateControl
 * when a settings delta reports a new step size. IsIncrementByTwoEnabled is set once from the
 * constructor argument and is otherwise changed only through its public setter.
 */
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class StepSizeVm : UpdateControlViewModelBase
    {
        /// <summary>
        /// The increment-by-two option is enabled unless the caller passes false.
        /// </summary>
        public StepSizeVm(bool isIncrementByTwoEnabled = true)
        {
            // The command receives the clicked StepSize as its parameter.
            StepSizeClickedCommand = new DelegateCommand<StepSize>(StepSizeClickedCommandExecuted);
            IsIncrementByTwoEnabled = isIncrementByTwoEnabled;
        }

        #region StepSizeClickedCommand

        public ICommand StepSizeClickedCommand
        {
            get
            {
                return GetValue<ICommand>("StepSizeClickedCommand");
            }
            set
            {
                SetValue("StepSizeClickedCommand", value);
            }
        }

        #endregion

        #region SelectedStepSize

        public StepSize SelectedStepSize
        {
            get
            {
                return GetValue<StepSize>("SelectedStepSize");
            }
            set
            {
                SetValue("SelectedStepSize", value);
            }
        }

        #endregion

        #region IsIncrementByTwoEnabled

        public bool IsIncrementByTwoEnabled
        {
            get
            {
                return GetValue<bool>("IsIncrementByTwoEnabled");
            }
            set
            {
                SetValue("IsIncrementByTwoEnabled", value);
            }
        }

        #endregion

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);

            // Only a delta that carries a step size changes the selection; other deltas leave it
            // as it was.
            if (MeasurementSettingsHelper.NewValueStepSize(deltaMeasSettings))
            {
                StepSize value = MeasurementSettingsHelper.GetValueStepSize(deltaMeasSettings);
                SelectedStepSize = value;
            }
        }

        /// <summary>
        /// Forwards the clicked value as is, without comparing it to SelectedStepSize, so clicking
        /// the current step size still sends a request.
        /// </summary>
        private void StepSizeClickedCommandExecuted(StepSize value)
        {
            EventArgs<CPCommandDescriptor> args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetStepSize, value));
            RaiseCommand(args);
        }
    }
}
