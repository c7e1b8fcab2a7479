/*
 * Holds the MLD presentation mode shown in the control panel and sends a chosen mode as an
 * MLDPresentationModeChange command. The command carries no channel. SelectedPresentationMode is
 * written only by UpdateControl, so the display reflects what came back in the settings rather
 * than the click itself.
 */
using NorsaVel.WpfMvvm;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.MLD
{
    /// <summary>
    /// View model for the MLD presentation-mode choice: a click is sent as an
    /// MLDPresentationModeChange command; the shown mode follows the settings that come back.
    /// </summary>
    public class PresentationModeControlVm : UpdateControlViewModelBase
    {
        public PresentationModeControlVm()
        {
            PresentationModeClickedCommand = new DelegateCommand<MldPresentationMode>(PresentationModeClickedCommandExecuted);
        }

        public System.Windows.Input.ICommand PresentationModeClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("PresentationModeClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("PresentationModeClickedCommand", value); }
        }

        public MldPresentationMode SelectedPresentationMode
        {
            get { return GetValue<MldPresentationMode>("SelectedPresentationMode"); }
            set { SetValue<MldPresentationMode>("SelectedPresentationMode", value); }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            // The mode is read only when the delta carries an MldPoint and the helper flags the
            // mode as new. In any other case the mode shown before stays as it is.
            if (deltaMeasSettings.MldPoint != null && MeasurementSettingsHelper.NewValueMLDPresentationMode(deltaMeasSettings))
            {
                SelectedPresentationMode = MeasurementSettingsHelper.GetValueMLDPresentationMode(deltaMeasSettings);
            }
        }

        private void PresentationModeClickedCommandExecuted(MldPresentationMode value)
        {
            // Uses the descriptor constructor without a channel, because the presentation mode is
            // a single setting, not one per channel.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.MLDPresentationModeChange, value)));
        }
    }
}
