/*
 * Holds the selected speech measurement type and whether the picker is visible. A click sends the
 * chosen type as a SpeechMeasurementType command with no channel. SelectedSpeechMeasurementType is
 * written only by UpdateControl, when MeasurementSettingsHelper flags a new type in the incoming
 * delta, so a click alone never moves the selection.
 */
using NorsaVel.WpfMvvm;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// View model for the speech measurement-type picker (SRT, WRS, MCL, ...): a click is sent as
    /// a SpeechMeasurementType command, and the shown selection only follows incoming settings,
    /// as in the tone measurement-type picker.
    /// </summary>
    public class SpeechMeasurementTypeControlVm : UpdateControlViewModelBase
    {
        public SpeechMeasurementTypeControlVm(bool showMeasurementTypes)
        {
            // Visibility starts from the constructor argument. The public setter still allows it
            // to change later.
            IsVisible = showMeasurementTypes;
            // The chosen type arrives as the command parameter from the view.
            SpeechMeasurementTypeClickedCommand = new DelegateCommand<SpeechMeasurementType>(SpeechMeasurementTypeClickedCommandExecuted);
        }

        public bool IsVisible
        {
            get { return GetValue<bool>("IsVisible"); }
            set { SetValue<bool>("IsVisible", value); }
        }

        public System.Windows.Input.ICommand SpeechMeasurementTypeClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("SpeechMeasurementTypeClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("SpeechMeasurementTypeClickedCommand", value); }
        }

        public SpeechMeasurementType SelectedSpeechMeasurementType
        {
            get { return GetValue<SpeechMeasurementType>("SelectedSpeechMeasurementType"); }
            set { SetValue<SpeechMeasurementType>("SelectedSpeechMeasurementType", value); }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            // The type is read only when the delta flags it as new; otherwise the previous
            // selection stays shown.
            if (MeasurementSettingsHelper.NewValueSpeechMeasurementType(deltaMeasSettings))
            {
                SelectedSpeechMeasurementType = MeasurementSettingsHelper.GetValueSpeechMeasurementType(deltaMeasSettings);
            }
        }

        private void SpeechMeasurementTypeClickedCommandExecuted(SpeechMeasurementType value)
        {
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SpeechMeasurementType, value)));
        }
    }
}
