using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// User control for experimenting with the ARAT value
    /// </summary>
    public partial class TeSeArtifactRejectLevelPanel : MeasureControl.MeasureControl
    {
        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty ArtifactRejectLevelProperty =
            DependencyProperty.Register("ArtifactRejectLevel", typeof(double), typeof(TeSeArtifactRejectLevelPanel), new UIPropertyMetadata(0.0, OnArtifactRejectLevelChanged));
        
        /// <summary>
        /// Flag which will supress the measurement for initial values
        /// </summary>
        private bool supressEvents;
        
        /// <summary>
        /// Event which indicates that user has changed the slider
        /// </summary>
        public event EventHandler<EventArgs<double>> ArtifactRejectLevelChanged;
        
        /// <summary>
        /// Default Constructor
        /// </summary>
        public TeSeArtifactRejectLevelPanel()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Helper to set value without fireing the event since this can be wanted in some situations
        /// </summary>
        /// <param name="value">Desired value</param>
        public void UpdateArtifactRejectLevelSilently(double value)
        {
            // The flag is cleared in finally so an exception from SetValue cannot leave later
            // slider changes silenced.
            supressEvents = true;
            try
            {
                // WPF calls the change callback synchronously inside SetValue, so the flag is
                // still set when it runs. Setting the value it already holds raises no callback.
                ArtifactRejectLevel = value;
            }
            finally
            {
                supressEvents = false;
            }
        }

        /// <summary>
        /// For Binding of ARAT
        /// </summary>
        public double ArtifactRejectLevel
        {
            get { return (double)GetValue(ArtifactRejectLevelProperty); }
            set { SetValue(ArtifactRejectLevelProperty, value); }
        }

        /// <summary>
        /// Property Changed Handler. Will check weither supress events is requested for not
        /// </summary>
        /// <param name="d">Container for the current value</param>
        /// <param name="e">the event arguements</param>
        private static void OnArtifactRejectLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TeSeArtifactRejectLevelPanel ctrl = (TeSeArtifactRejectLevelPanel)d;
            // Silent updates change the value and slider but do not notify listeners.
            if (!ctrl.supressEvents)
            {
                if (ctrl.ArtifactRejectLevelChanged != null)
                {
                    // The event value is rounded to a whole number, midpoints away from zero: 2.5
                    // gives 3 and -2.5 gives -3. The property itself keeps the unrounded slider
                    // value.
                    ctrl.ArtifactRejectLevelChanged(ctrl, new EventArgs<double>(Math.Round((double)e.NewValue, 0, MidpointRounding.AwayFromZero)));
                }
            }
        }
    }
}
