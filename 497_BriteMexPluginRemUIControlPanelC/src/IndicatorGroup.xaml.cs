/*
 * Indicator control whose Value is a dependency property for the XAML to bind, with a default of
 * 500.0. Its warning threshold is clamped into the current range of progressBar1.
 */
using System.Windows;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    public partial class IndicatorGroup
    {
        public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register("Value", typeof(double), typeof(IndicatorGroup), new UIPropertyMetadata(500.0));

        private double warningThresholdValue;

        public IndicatorGroup()
        {
            InitializeComponent();

            DataContext = this;
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double WarningThresholdValue
        {
            get { return warningThresholdValue; }
            set
            {
                warningThresholdValue = value;

                // Clamping uses the bar's range at the time of the assignment; a later change to
                // Minimum or Maximum does not clamp again. Example: with Maximum 100, setting 150
                // stores 100.
                if (warningThresholdValue > progressBar1.Maximum)
                {
                    warningThresholdValue = progressBar1.Maximum;
                }

                if (warningThresholdValue < progressBar1.Minimum)
                {
                    warningThresholdValue = progressBar1.Minimum;
                }
            }
        }
    }
}
