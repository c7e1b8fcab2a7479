using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// The "advanced frequency selection" entry of the DP-gram button menu, beside FrequencyMenuDialog
    /// (the automatic range): choosing it switches the button to its own F2 frequency list and asks for
    /// the dialog that edits that list.
    /// </summary>
    public class AdvancedFrequencyMenuItem : MenuItem
    {
        public event EventHandler<BriteMex.Plugin.EventArgs<bool>> UseAdvancedFrequencySettingChanged;

        public event EventHandler LaunchAdvancedFrequencyDialog;

        public AdvancedFrequencyMenuItem()
        {
            this.Header = "Advanced frequency selection...";
            this.Click += this.AdvancedFrequencyMenuItem_Click;
        }

        private void AdvancedFrequencyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (UseAdvancedFrequencySettingChanged != null)
            {
                UseAdvancedFrequencySettingChanged(this, new BriteMex.Plugin.EventArgs<bool>(true));
            }
            if (LaunchAdvancedFrequencyDialog != null)
            {
                LaunchAdvancedFrequencyDialog(this, EventArgs.Empty);
            }
        }
    }
}
