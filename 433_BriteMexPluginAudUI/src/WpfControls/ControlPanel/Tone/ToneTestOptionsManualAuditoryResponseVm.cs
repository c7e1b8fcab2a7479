using Suite = BriteMex; // the old root name of these namespaces
using System.Linq;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    /// <summary>
    /// Manual-options view model of the auditory-response transducer entry (ControlPanelToneManualEntryVm,
    /// any entry type other than StandardUhlPta). Its view (ToneTestOptionsManualAuditoryResponseControl)
    /// holds no controls, so it only follows the configured transducer and the measurement; it offers no
    /// Apply and raises no command of its own.
    /// </summary>
    public class ToneTestOptionsManualAuditoryResponseVm : TestOptionsManualVmBase
    {
        public ToneTestOptionsManualAuditoryResponseVm()
        {
            // The help text for this transducer entry (peSPL levels, several ears in a row).
            TransducerHelpLabel = WpfStringResource.TestOptionsTransducerLabel2;
            SetValue("CurrentTransducerSelection", TransducerTypes.FirstOrDefault());
        }

        public override void SetConfiguration(Suite.Plugin.Aud.Data.Configuration.IConfiguration value)
        {
            UpdateControl(value);
        }

        public override void UpdateViews(IAudioMeasurement audiogram)
        {
            _audioMeasurement = audiogram;
        }

        public override void UpdateControl(Suite.Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            _config = config;
            if (_config != null)
            {
                // A configured transducer outside the list (e.g. the ear reference of dB ERA entry) keeps the selection.
                var selection = TransducerTypes.FirstOrDefault(
                    x => x.EnumType == _config.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer);
                if (selection != null)
                    CurrentTransducerSelection = selection;
            }
        }
    }
}
