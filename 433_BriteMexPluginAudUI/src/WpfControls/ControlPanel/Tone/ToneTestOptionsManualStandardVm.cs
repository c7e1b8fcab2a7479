using Suite = BriteMex; // the old root name of these namespaces
using System.Linq;
using System.Windows;
using NorsaVel.CommonControls;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    /// <summary>
    /// Manual-options view model of the standard tone entry (ControlPanelToneManualEntryVm, entry type
    /// StandardUhlPta) for choosing the air-conduction transducer; the same rules as the speech
    /// counterpart SpeechTestOptionsManualStandardVm: Apply is offered only when the configured
    /// transducer differs from the one in the current measurement.
    /// </summary>
    public class ToneTestOptionsManualStandardVm : TestOptionsManualVmBase
    {
        public ToneTestOptionsManualStandardVm()
        {
            TransducerHelpLabel = WpfStringResource.TestOptionsTransducerLabel1;
            // Set through SetValue with the raw property name, giving a first transducer before
            // any configuration exists; SetCurrentSelection below does nothing while the
            // configuration is null.
            SetValue("CurrentTransducerSelection",TransducerTypes.FirstOrDefault());
            ApplyCommand = new DelegateCommand<object>(this, ExecuteApply, CanExecuteApply);
            SetCurrentSelection();
        }

        public override void SetConfiguration(Suite.Plugin.Aud.Data.Configuration.IConfiguration value)
        {
            UpdateControl(value);
        }

        public override void UpdateViews(IAudioMeasurement audiogram)
        {
            // The Apply state is recomputed here against the new measurement.
            _audioMeasurement = audiogram;
            SetCurrentSelection();
            _isApplyEnabled = CheckIfApplyEnabled();
        }

        public override void UpdateControl(Suite.Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            _config = config;
            SetCurrentSelection();
            // Cached for CanExecuteApply; a null configuration or measurement disables Apply.
            _isApplyEnabled = CheckIfApplyEnabled();
        }

        private bool CheckIfApplyEnabled()
        {
            return _config != null
                   && _audioMeasurement != null
                   && !AudioMeasurementHelper.EqualACTransducer(_config.RuntimeState.CurrentTM, _audioMeasurement, MeasCondHelper.GetACTransType(_config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer));
        }

        private bool CanExecuteApply(object arg)
        {
            return _isApplyEnabled;
        }

        private void SetCurrentSelection()
        {
            if (_config != null)
            {
                // First throws if the configured transducer is not among TransducerTypes.
                CurrentTransducerSelection =
                    TransducerTypes.First(
                        x => x.EnumType == _config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer);
            }
        }

        private void ExecuteApply(object o)
        {
            RaiseCommandUI(new CommandEventArgs("SetACTransducerCommand"));
            // Recomputed after the command so Apply turns off once the measurement matches the
            // configured transducer.
            _isApplyEnabled = CheckIfApplyEnabled();
        }
    }
}
