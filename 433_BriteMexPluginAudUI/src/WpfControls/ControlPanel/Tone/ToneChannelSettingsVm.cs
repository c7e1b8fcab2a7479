/*
 * View model for the tone channel settings. It creates five child view models (tone stimulus,
 * continuous, transducer, routing and speakers). It re-raises each child's Command event through
 * RaiseCommand and registers each child through AddUpdateControlViewModel. On an update it also
 * copies the multi-speaker flag from the measurement conditions.
 */
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public class ToneChannelSettingsVm : UpdateControlViewModelBase
    {
        public ToneChannelSettingsVm()
        {
            ToneStimChannelSettingsViewModel   = new ToneStimChannelSettingsVm();
            ContinuousSettingsViewModel        = new ContinuousSettingsVm();
            // Each child is subscribed and registered below, in creation order.
            TransducerSettingsViewModel        = new TransducerSettingsVm(true, false);
            RoutingSettingsViewModel           = new RoutingSettingsVm(true);
            SpeakersSettingsViewModel          = new SpeakersSettingsVm();
            
            ToneStimChannelSettingsViewModel.Command += ExecuteCommand;
            ContinuousSettingsViewModel.Command      += ExecuteCommand;
            TransducerSettingsViewModel.Command      += ExecuteCommand;
            RoutingSettingsViewModel.Command         += ExecuteCommand;
            SpeakersSettingsViewModel.Command        += ExecuteCommand;
            
            AddUpdateControlViewModel(ToneStimChannelSettingsViewModel);
            AddUpdateControlViewModel(ContinuousSettingsViewModel);
            AddUpdateControlViewModel(TransducerSettingsViewModel);
            AddUpdateControlViewModel(RoutingSettingsViewModel);
            AddUpdateControlViewModel(SpeakersSettingsViewModel);
        }

        public ToneStimChannelSettingsVm ToneStimChannelSettingsViewModel { get; set; }

        public ContinuousSettingsVm ContinuousSettingsViewModel { get; set; }

        public TransducerSettingsVm TransducerSettingsViewModel { get; set; }

        public RoutingSettingsVm RoutingSettingsViewModel { get; set; }

        public SpeakersSettingsVm SpeakersSettingsViewModel { get; set; }

        /// <summary>
        /// Copied from the measurement settings on each update; nothing else here sets it.
        /// </summary>
        public bool UseMultiSpeaker
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // The base update runs first, then the flag is copied. measSettings and its MeasCond
            // must be non-null, or reading the flag throws.
            base.UpdateControl(measSettings, deltaMeasSettings);
            UseMultiSpeaker = measSettings.MeasCond.UseMultiSpeaker;
        }

        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            // Passes the child's descriptor on unchanged, so the panel view model receives the
            // same event arguments.
            RaiseCommand(e);
        }
    }
}
