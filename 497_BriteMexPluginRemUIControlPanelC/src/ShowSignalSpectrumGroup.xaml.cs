/*
 * Shows a check box for displaying the signal spectrum and reports each user click to the owner
 * through ShowSignalSpectrumChanged. SetShowSignalSpectrum lets the owner set the box from code.
 * Both Enabled and Visible work by changing the control's Visibility rather than enabling or
 * disabling input.
 */
using System;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Interaction logic for ShowSignalSpectrumGroup.xaml
    /// </summary>
    public partial class ShowSignalSpectrumGroup : BriteMex.MeasureControl.MeasureControl
    {
        #region Data
        bool enabled;
        bool visible;
        #endregion

        #region Events
        public event EventHandler<EventArgs<bool>> ShowSignalSpectrumChanged;
        #endregion

        #region Constructors
        public ShowSignalSpectrumGroup()
        {
            InitializeComponent();

            // Makes the control its own binding source, so bindings in the XAML resolve against
            // this instance's properties.
            DataContext = this;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Reads IsChecked.Value, so the box is expected to hold true or false here; a click that
        /// unchecks the box passes false to subscribers.
        /// </summary>
        private void chkShowSignalSpectrum_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.ShowSignalSpectrumChanged != null)
            {
                this.ShowSignalSpectrumChanged(this, new EventArgs<bool>(chkShowSignalSpectrum.IsChecked.Value));
            }

            // Marks the routed click as handled so it stops bubbling to parent elements.
            e.Handled = true;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Setting IsChecked from code does not raise Click, so this updates the box without firing
        /// ShowSignalSpectrumChanged back to the caller.
        /// </summary>
        public void SetShowSignalSpectrum(bool isChecked)
        {
            this.chkShowSignalSpectrum.IsChecked = isChecked;
        }
        #endregion

        #region Properties
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // Collapsed rather than Hidden, so a disabled group also gives up its layout
                // space; the getter returns the stored flag, not the current Visibility.
                this.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                enabled = value;
            }
        }
        public bool Visible
        {
            get
            {
                // Derived from the live Visibility rather than the stored field, so it also
                // reflects Visibility changes made elsewhere.
                if (this.Visibility == System.Windows.Visibility.Hidden || this.Visibility == System.Windows.Visibility.Collapsed)
                    return false;

                if (this.Visibility == System.Windows.Visibility.Visible)
                    return true;

                // just to be safe, have a return statement here
                return false;
            }
            set
            {
                // the only reason that visible is an exposed property is so we can test what visibility was last set to
                this.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                visible = value;
            }
        }
        #endregion
    }
}
