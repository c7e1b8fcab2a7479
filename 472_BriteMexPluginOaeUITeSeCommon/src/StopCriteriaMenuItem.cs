using System.Globalization;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// The stop criteria editor inside a TE/SE measure button's context menu: accepted sweeps to stop
    /// at, and a timeout (s) that can be switched off. The menu reads the values when the submenu
    /// closes; Validated is false while a field holds no positive whole number.
    /// </summary>
    public class StopCriteriaMenuItem : StackPanel
    {
        private readonly TextBox acceptedSweepsTextBox = new TextBox { MinWidth = 60 };
        private readonly TextBox timeoutTextBox = new TextBox { MinWidth = 60 };
        private readonly CheckBox timeoutEnabledCheckBox = new CheckBox { Content = "Timeout (s)" };

        public StopCriteriaMenuItem()
        {
            this.Children.Add(new TextBlock { Text = "Accepted sweeps" });
            this.Children.Add(this.acceptedSweepsTextBox);
            this.Children.Add(this.timeoutEnabledCheckBox);
            this.Children.Add(this.timeoutTextBox);
            this.timeoutEnabledCheckBox.Checked += (s, e) => this.timeoutTextBox.IsEnabled = true;
            this.timeoutEnabledCheckBox.Unchecked += (s, e) => this.timeoutTextBox.IsEnabled = false;
        }

        public int AcceptedSweeps
        {
            get { return Parse(this.acceptedSweepsTextBox.Text); }
            set { this.acceptedSweepsTextBox.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public int Timeout
        {
            get { return Parse(this.timeoutTextBox.Text); }
            set { this.timeoutTextBox.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public bool TimeoutEnabled
        {
            get { return this.timeoutEnabledCheckBox.IsChecked == true; }
            set
            {
                this.timeoutEnabledCheckBox.IsChecked = value;
                this.timeoutTextBox.IsEnabled = value;
            }
        }

        /// <summary>
        /// Both numbers are positive whole numbers (the timeout only counts while it is switched on).
        /// </summary>
        public bool Validated
        {
            get { return this.AcceptedSweeps > 0 && (!this.TimeoutEnabled || this.Timeout > 0); }
        }

        /// <summary>
        /// Shows the button's current stop criteria, dropping edits that were not taken.
        /// </summary>
        public void RefreshValues(int acceptedSweeps, int timeout, bool timeoutEnabled)
        {
            this.AcceptedSweeps = acceptedSweeps;
            this.Timeout = timeout;
            this.TimeoutEnabled = timeoutEnabled;
        }

        private static int Parse(string text)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value) ? value : -1;
        }
    }
}
