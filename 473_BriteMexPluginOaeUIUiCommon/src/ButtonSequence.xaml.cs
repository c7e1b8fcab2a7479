namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ButtonSequence.xaml
    /// </summary>
    public partial class ButtonSequence : BriteMex.MeasureControl.MeasureControl
    {
        public ButtonSequence()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Converts the routed button click into a plain Click event sent from this control;
        /// nothing happens if no handler is attached.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (Click != null)
            {
                Click(this, new EventArgs());
            }
        }

        /// <summary> Raised when the button is clicked. </summary>
        public event EventHandler Click;
    }
}
