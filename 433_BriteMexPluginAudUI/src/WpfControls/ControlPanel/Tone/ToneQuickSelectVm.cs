using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    /// <summary>
    /// View model of the tone quick-select section (ToneQuickSelectControl): it holds the
    /// measurement-type picker, passes its commands up and the settings down.
    /// </summary>
    public class ToneQuickSelectVm : UpdateControlViewModelBase
    {
        public ToneQuickSelectVm()
        {
            ToneMeasurementTypeViewModel = new ToneMeasurementTypeVm();
            ToneMeasurementTypeViewModel.Command += (sender, e) => RaiseCommand(e);
            AddUpdateControlViewModel(ToneMeasurementTypeViewModel);
        }

        public ToneMeasurementTypeVm ToneMeasurementTypeViewModel { get; private set; }

        /// <summary>The configuration the section was last given.</summary>
        public IConfiguration Configuration { get; private set; }

        internal void SetConfiguration(IConfiguration value)
        {
            Configuration = value;
        }
    }
}
