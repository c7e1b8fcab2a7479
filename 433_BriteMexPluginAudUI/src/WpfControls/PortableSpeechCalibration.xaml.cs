/*
 * Hosts the speech calibration screen as a WPF user control that implements IPortableCalibration.
 * It creates a PortableSpeechViewModel, makes it the data context, and forwards the interface's
 * properties and commands to it. Help namespace and keyword are kept as HelpProvider attached
 * values on the control.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI.WpfControls
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    /// <summary>
    /// Interaction logic for PortableSpeechCalibration.xaml
    /// </summary>
    public partial class PortableSpeechCalibration : System.Windows.Controls.UserControl, IPortableCalibration
    {
        /// <summary>
        /// Created in the constructor and never replaced, so every forwarded member talks to the
        /// same view model.
        /// </summary>
        PortableSpeechViewModel _portableSpeechViewModel;

        public PortableSpeechCalibration()
        {
            _portableSpeechViewModel = new PortableSpeechViewModel();
            InitializeComponent();
            // Set after InitializeComponent, so bindings declared in the markup resolve against
            // the view model once loading is done.
            DataContext = _portableSpeechViewModel;            
        }
        
        public string HelpNameSpace
        {
            get { return HelpProvider.GetHelpNamespace(this); }
            // A null namespace is ignored and the previous one kept, while HelpKeyword accepts
            // null.
            set { if (value != null) HelpProvider.SetHelpNamespace(this, value); }
        }

        public string HelpKeyword
        {
            get { return HelpProvider.GetHelpKeyword(this); }
            set { HelpProvider.SetHelpKeyword(this, value); }
        }

        public RetSplStandard RetSplStandard
        {
            get
            {
                return this._portableSpeechViewModel.RetSplStandard;
            }
        }
        public FreeFieldOutputSelection SelectedOutput
        {
            get
            {
                return this._portableSpeechViewModel.SelectedOutput;
            }
        }

        public ICommand HelpCommand
        {
            get { return _portableSpeechViewModel.HelpCommand; }
        }

        public ICommand ConfigurationChangedCommand
        {
            get { return _portableSpeechViewModel.ConfigurationChangedCommand; }
        }
        public ICommand ClosingCommand
        {
            get { return _portableSpeechViewModel.ClosingCommand; }
        }

        public ICommand OkCommand
        {
            get { return _portableSpeechViewModel.OkCommand; }
        }

        public IChannelCalibration LeftChannelCalibration
        {
            get
            {
                return _portableSpeechViewModel.LeftChannelCalibration;
            }
            set
            {
                // A value that is not a ChannelCalibration becomes null here and is passed on to
                // the view model as null.
                _portableSpeechViewModel.LeftChannelCalibration = value as ChannelCalibration;
            }
        }

        public IChannelCalibration RightChannelCalibration
        {
            get
            {
                return _portableSpeechViewModel.RightChannelCalibration;
            }
            set
            {
                _portableSpeechViewModel.RightChannelCalibration = value as ChannelCalibration;
            }
        }

        /// <summary>
        /// Only the output selection is applied; assigning it also records it as the output the
        /// calibration belongs to, so later changes are compared against it.
        /// </summary>
        public void NotifyInitialized(PortableCalibrationState calibrationState, FreeFieldOutputSelection freeFieldOutputSelection)
        {           
            _portableSpeechViewModel.SelectedOutput = freeFieldOutputSelection;
        }
    }
}
