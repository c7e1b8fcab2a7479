/*
 * A small control that shows one calibration button and raises ButtonClick with
 * MeasureButton.OpenREMCalibration when it is pressed. Its look is driven by dependency properties
 * that the XAML binds to, made possible by setting DataContext to the control itself. The Visible
 * flag maps true to Visible and false to Collapsed, while the visibility property starts as Hidden
 * until Visible is first set.
 */
using System;
using System.Windows;

using BriteMex.MeasureControl;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    public partial class OpenREMCalibrationGroup : BriteMex.MeasureControl.MeasureControl
    {
        public event EventHandler<EventArgs<MeasureButton>> ButtonClick;

        #region DependencyProerties

        public static readonly DependencyProperty BtnContentProperty =
			DependencyProperty.Register("BtnContent", typeof(string), typeof(OpenREMCalibrationGroup), new UIPropertyMetadata(string.Empty));

		/// <summary>
		/// Starts as Hidden, so the group holds its space but stays invisible until Visible is
		/// assigned.
		/// </summary>
		public static readonly DependencyProperty OpenREMVisibilityProperty =
			DependencyProperty.Register("OpenREMVisibility", typeof(Visibility), typeof(OpenREMCalibrationGroup), new UIPropertyMetadata(Visibility.Hidden));

		/// <summary>
		/// No default is given, so the value starts at false.
		/// </summary>
		public static readonly DependencyProperty EnabledProperty =
			DependencyProperty.Register("Enabled", typeof(bool), typeof(OpenREMCalibrationGroup), new UIPropertyMetadata());

        public static readonly DependencyProperty ShowFirstColumnProperty =
            DependencyProperty.Register("ShowFirstColumn", typeof(bool), typeof(OpenREMCalibrationGroup), new UIPropertyMetadata(true));

        #endregion

        /// <summary>
        /// Backing value for Visible only; setting OpenREMVisibility directly does not change it,
        /// so the two can disagree.
        /// </summary>
        private bool visible;

        public OpenREMCalibrationGroup()
        {
            InitializeComponent();

            DataContext = this;
        }

        private void btnCalibration_Click(object sender, RoutedEventArgs e)
        {
            if (this.ButtonClick != null)
            {
                this.ButtonClick(this, new EventArgs<MeasureButton>(MeasureButton.OpenREMCalibration));
            }
        }

        #region properties

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (value)
                {
                    OpenREMVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Collapsed, unlike the Hidden default, also frees the space the group took
                    // up.
                    OpenREMVisibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        public string BtnContent
        {
            get { return (string)GetValue(BtnContentProperty); }
			set { SetValue(BtnContentProperty, value); }
        }

        public Visibility OpenREMVisibility
        {
            get { return (Visibility)GetValue(OpenREMVisibilityProperty); }
            set { SetValue(OpenREMVisibilityProperty, value); }
        }

		public bool Enabled
		{
			get { return (bool)GetValue(EnabledProperty); }
			set { SetValue(EnabledProperty, value); }
		}

        public bool ShowFirstColumn
        {
            get { return (bool)GetValue(ShowFirstColumnProperty); }
            set { SetValue(ShowFirstColumnProperty, value); }
        }
        #endregion



    }
}
