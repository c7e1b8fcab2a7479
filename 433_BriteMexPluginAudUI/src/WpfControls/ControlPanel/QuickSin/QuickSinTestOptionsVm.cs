using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.QuickSin
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    /// <summary>
    /// View model of the QuickSIN test options: the test type. A click stores the type in the
    /// QuickSIN settings (which the QuickSIN view shows through QuickSINModalityUI.UpdateControl)
    /// and sends QuickSinTestTypeSelectionChange, whose command sets the device's speech and noise
    /// separation for that type. No change while a QuickSIN test is underway. The shown type
    /// follows the configuration only.
    /// </summary>
    public class QuickSinTestOptionsVm : UpdateControlViewModelBase
    {
        private IConfiguration _config;

        public QuickSinTestOptionsVm()
        {
            TestTypeClickedCommand = new DelegateCommand<QuickSinTestType>(ExecuteTestTypeClickedCommand);
        }

        public ICommand TestTypeClickedCommand
        {
            get { return GetValue<ICommand>("TestTypeClickedCommand"); }
            set { SetValue("TestTypeClickedCommand", value); }
        }

        public QuickSinTestType SelectedTestType
        {
            get { return GetValue<QuickSinTestType>("SelectedTestType"); }
            set { SetValue("SelectedTestType", value); }
        }

        internal void SetConfiguration(IConfiguration config)
        {
            _config = config;
            UpdateControl(config);
        }

        private void ExecuteTestTypeClickedCommand(QuickSinTestType testType)
        {
            // The type stays as it is while a test runs (the QuickSIN view publishes that state in
            // the runtime state and disables its type selection meanwhile): the file selector
            // reads the type for every next sentence list.
            if (_config != null && _config.RuntimeState.IsAQuickSINTestUnderway)
                return;
            if (_config != null)
            {
                _config.QuickSINMeasurementSettings.SelectedTestType = testType;
            }
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.QuickSinTestTypeSelectionChange, testType)));
        }

        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            SelectedTestType = config.QuickSINMeasurementSettings.SelectedTestType;
        }
    }
}
