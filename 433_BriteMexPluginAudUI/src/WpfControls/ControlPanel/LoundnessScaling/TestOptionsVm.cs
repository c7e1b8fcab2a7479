using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.LoundnessScaling
{
    /// <summary>
    /// Test options section of the loudness-scaling control panels: the stimulus options
    /// (frequency-order shuffling, the upper loudness limit offset, the aided condition), which
    /// StimulusControlVm writes straight into the configuration.
    /// </summary>
    public class TestOptionsVm : UpdateControlViewModelBase
    {
        public TestOptionsVm(bool isT1)
        {
            IsT1 = isT1;
            StimulusControlViewModel = new StimulusControlVm();
            AddUpdateControlViewModel(StimulusControlViewModel);
        }

        public bool IsT1 { get; private set; }

        public StimulusControlVm StimulusControlViewModel { get; private set; }
    }
}
