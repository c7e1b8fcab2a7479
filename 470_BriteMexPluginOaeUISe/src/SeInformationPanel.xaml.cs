using System.Windows;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.Se
{
    // BriteMex.Plugin.Visibility would hide the WPF one inside this namespace.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for SeInformationPanel.xaml: shows the settings of the hovered, edited or
    /// running SE measure button (mode, accepted sweeps).
    /// </summary>
    public partial class SeInformationPanel : MeasureControl.MeasureControl
    {
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(
            "Mode", typeof(SpontaneousMeasurementMode), typeof(SeInformationPanel), new UIPropertyMetadata(SpontaneousMeasurementMode.Unknown));

        public static readonly DependencyProperty AcceptedSweepsProperty = DependencyProperty.Register(
            "AcceptedSweeps", typeof(int), typeof(SeInformationPanel), new UIPropertyMetadata(0));

        /// <summary>
        /// Starts Hidden, so the text is not shown until a caller sets this to Visible.
        /// </summary>
        public static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.Register(
            "TextVisibility", typeof(Visibility), typeof(SeInformationPanel), new UIPropertyMetadata(Visibility.Hidden));

        public SeInformationPanel()
        {
            InitializeComponent();
            // The control is its own DataContext, so the XAML binds straight to these properties.
            DataContext = this;
        }

        public SpontaneousMeasurementMode Mode
        {
            get { return (SpontaneousMeasurementMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        public int AcceptedSweeps
        {
            get { return (int)GetValue(AcceptedSweepsProperty); }
            set { SetValue(AcceptedSweepsProperty, value); }
        }

        public Visibility TextVisibility
        {
            get { return (Visibility)GetValue(TextVisibilityProperty); }
            set { SetValue(TextVisibilityProperty, value); }
        }

        /// <summary>
        /// Sets every shown value of one button at once, with the visibility of the text.
        /// </summary>
        public void UpdateInformationPanel(SpontaneousMeasurementMode mode, int acceptedSweeps, Visibility textVisibility)
        {
            Mode = mode;
            AcceptedSweeps = acceptedSweeps;
            TextVisibility = textVisibility;
        }
    }
}
