using System.ComponentModel;
using System.Windows;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.Te
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for TeInformationPanel.xaml: shows the settings of the hovered, edited or
    /// running TE measure button (stimulus, level, mode, accepted sweeps).
    /// </summary>
    public partial class TeInformationPanel : MeasureControl.MeasureControl
    {
        private readonly TeInformationPanelProperties teInformationPanelProperties = new TeInformationPanelProperties();

        public TeInformationPanel()
        {
            InitializeComponent();
            // The XAML binds to the properties object, which the control panel updates.
            DataContext = teInformationPanelProperties;
        }

        public TeInformationPanelProperties TeInformationPanelProperties
        {
            get { return teInformationPanelProperties; }
        }

        /// <summary>
        /// Sets every shown value of one button at once, with the visibility of the text.
        /// </summary>
        public void UpdateInformationPanel(int level, MeasurementMode mode, int acceptedSweeps, StimulusType stimulusType, Visibility textVisibility)
        {
            teInformationPanelProperties.Level = level;
            teInformationPanelProperties.Mode = mode;
            teInformationPanelProperties.AcceptedSweeps = acceptedSweeps;
            teInformationPanelProperties.StimulusType = stimulusType;
            teInformationPanelProperties.TextVisibility = textVisibility;
        }
    }

    /// <summary>
    /// The values the TE information panel shows. The text starts hidden until a button is shown.
    /// </summary>
    public class TeInformationPanelProperties : INotifyPropertyChanged
    {
        private int level;
        private MeasurementMode mode;
        private int acceptedSweeps;
        private StimulusType stimulusType;
        private Visibility textVisibility = Visibility.Hidden;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Level
        {
            get { return level; }
            set { level = value; OnPropertyChanged("Level"); }
        }

        public MeasurementMode Mode
        {
            get { return mode; }
            set { mode = value; OnPropertyChanged("Mode"); }
        }

        public int AcceptedSweeps
        {
            get { return acceptedSweeps; }
            set { acceptedSweeps = value; OnPropertyChanged("AcceptedSweeps"); }
        }

        public StimulusType StimulusType
        {
            get { return stimulusType; }
            set { stimulusType = value; OnPropertyChanged("StimulusType"); }
        }

        public Visibility TextVisibility
        {
            get { return textVisibility; }
            set { textVisibility = value; OnPropertyChanged("TextVisibility"); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
