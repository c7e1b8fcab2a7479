using System.Windows.Controls;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Speech
{
    /// <summary>
    /// The speech control panel of manual entry (432's SpeechTestModalityUI creates it for "Manual"),
    /// the speech form of ControlPanelToneManualEntry: its test options are the manual speech options
    /// (the air transducer, applied to the measurement), whose commands the panel raises as its own.
    /// </summary>
    public class ControlPanelSpeechManualEntry : ControlPanelWpf
    {
        private readonly SpeechTestOptionsManualStandardVm _testOptions = new SpeechTestOptionsManualStandardVm();

        public ControlPanelSpeechManualEntry()
        {
            _testOptions.Command += (sender, e) => OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel);
            _testOptions.CommandUI += (sender, e) => OnUICommand(e);
            Content = new NoNavigationScrollViewer { Content = new Expander { IsExpanded = true, Content = _testOptions } };
        }

        public override string DeviceName
        {
            get { return "Manual"; }
        }

        public void SetConfiguration(IConfiguration config)
        {
            _testOptions.SetConfiguration(config);
        }

        public override void UpdateViews(IAudioMeasurement audiogram)
        {
            _testOptions.UpdateViews(audiogram);
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            _testOptions.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void UpdateControl(IConfiguration config)
        {
            _testOptions.UpdateControl(config);
        }
    }
}
