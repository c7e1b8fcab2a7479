/*
 * A record button whose image and tooltip switch between a record look and a stop look through
 * ShowStopSymbol. Each click raises ButtonClick with MeasureButton.Recording whichever look is
 * shown, so the host must decide whether to start or stop. Image and tooltip are dependency
 * properties that the XAML binds to through DataContext set to the control itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	/// <summary>
    /// Interaction logic for RecordingControlGroup.xaml
	/// </summary>
    public partial class RecordingControlGroup : BriteMex.MeasureControl.MeasureControl
	{
        public event EventHandler<BriteMex.Plugin.EventArgs<MeasureButton>> ButtonClick;

		#region DependencyProperties

		public static readonly DependencyProperty RecordingImageSourceProperty =
			DependencyProperty.Register("RecordingImageSource", typeof(string), typeof(RecordingControlGroup), new UIPropertyMetadata("pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/buttons_rec_32x32.png"));

		/// <summary>
		/// Starts empty; the constructor fills it at once through ShowStopSymbol.
		/// </summary>
		public static readonly DependencyProperty RecordingToolTipProperty =
			DependencyProperty.Register("RecordingToolTip", typeof(string), typeof(RecordingControlGroup), new UIPropertyMetadata(String.Empty));

		/// <summary>
		/// No default is given, so the value starts at false.
		/// </summary>
		public static readonly DependencyProperty EnabledProperty =
			DependencyProperty.Register("Enabled", typeof(bool), typeof(RecordingControlGroup), new UIPropertyMetadata());

		#endregion

        public RecordingControlGroup()
        {
            // Runs before InitializeComponent, which works because it only sets this control's own
            // dependency properties; it swaps the empty default tooltip for the record text.
            this.ShowStopSymbol = false;
            InitializeComponent();

            DataContext = this;
        }

        private void btnRecording_Click(object sender, RoutedEventArgs e)
        {
            if (this.ButtonClick != null)
            {
                this.ButtonClick(this, new BriteMex.Plugin.EventArgs<MeasureButton>(MeasureButton.Recording));
            }
        }

        #region properties

        /// <summary>
        /// Backing value for ShowStopSymbol; setting RecordingImageSource or RecordingToolTip
        /// directly does not update it.
        /// </summary>
        private bool showStopSymbol;

        public bool ShowStopSymbol
        {
            get { return showStopSymbol; }
            set
            {
				this.showStopSymbol = value;

				// Image and tooltip are always set as a pair, so both always match the current
				// symbol.
				if (value)
				{
					this.RecordingImageSource = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/buttons_stop_32x32.png";
					this.RecordingToolTip = StringResource.strStop;
				}
				else
				{
                    this.RecordingImageSource = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/buttons_rec_32x32.png";
					this.RecordingToolTip = StringResource.strRecord;
				}
            }
        }

        public string RecordingImageSource
		{
			get { return (string)this.GetValue(RecordingImageSourceProperty); }
			set { this.SetValue(RecordingImageSourceProperty, value); }
		}

		public string RecordingToolTip
		{
			get { return (string)this.GetValue(RecordingToolTipProperty); }
			set { this.SetValue(RecordingToolTipProperty, value); }
		}

		public bool Enabled
		{
			get { return (bool)GetValue(EnabledProperty); }
			set { SetValue(EnabledProperty, value); }
		}

        #endregion

    }
}
