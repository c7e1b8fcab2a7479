/*
 * Turns tone measurement type settings into a selection a view can bind to, and turns clicks into
 * control-panel commands. UpdateControl reads settings deltas and copies the tone measurement type
 * into SelectedToneMeasurementType only when the delta reports a new value. The click handler
 * raises a CPCommandDescriptor carrying the clicked type and does not touch the selection itself,
 * so the selection follows the settings that come back through UpdateControl.
 */
#region Using Directives

using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.GuiTools;

#endregion



namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class ToneMeasurementTypeVm : UpdateControlViewModelBase
    {
        public ToneMeasurementTypeVm()
        {
            ToneMeasurementTypeClickedCommand = new DelegateCommand<ToneMeasurementType>(ToneMeasurementTypeClickedCommandExecuted);
        }


        public ICommand ToneMeasurementTypeClickedCommand
        {
            get { return GetValue<ICommand>("ToneMeasurementTypeClickedCommand"); }
            set { SetValue<ICommand>("ToneMeasurementTypeClickedCommand", value); }
        }
        

        public ToneMeasurementType SelectedToneMeasurementType
        {
            get { return GetValue<ToneMeasurementType>("SelectedToneMeasurementType"); }
            set { SetValue<ToneMeasurementType>("SelectedToneMeasurementType", value); }
        }


        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);

            // When the delta has no new value, the current selection is kept, so changes to other
            // settings leave it unchanged.
            if (MeasurementSettingsHelper.NewValueToneMeasurementType(deltaMeasSettings) == true)
            {
                this.SelectedToneMeasurementType = MeasurementSettingsHelper.GetValueToneMeasurementType(deltaMeasSettings);
            }
        }

        
        private void ToneMeasurementTypeClickedCommandExecuted(ToneMeasurementType value)
        {
            // The command id ToneMeasurementType is paired with the clicked value, so both travel
            // in one descriptor.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.ToneMeasurementType, value)));
        }           
    }
}
