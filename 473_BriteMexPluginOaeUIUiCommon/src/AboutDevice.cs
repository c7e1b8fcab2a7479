namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The Help / About device window of the OAE screens: the device's name over a list of its
    /// details (capability, serial number, calibration date, versions).
    /// </summary>
    public class AboutDevice : Window
    {
        private readonly TextBlock deviceName = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 8) };
        private readonly Grid devInfo = new Grid();

        public AboutDevice()
        {
            devInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            devInfo.ColumnDefinitions.Add(new ColumnDefinition());

            StackPanel panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(deviceName);
            panel.Children.Add(devInfo);
            Content = panel;

            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public string DeviceDisplayName
        {
            get { return deviceName.Text; }
            set
            {
                deviceName.Text = value;
                Title = value;
            }
        }

        /// <summary> Adds one line: the detail's name and its value. </summary>
        public void AddDevInfo(string name, string value)
        {
            int row = devInfo.RowDefinitions.Count;
            devInfo.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            TextBlock nameText = new TextBlock { Text = name, Margin = new Thickness(0, 0, 12, 2) };
            Grid.SetRow(nameText, row);
            devInfo.Children.Add(nameText);

            TextBlock valueText = new TextBlock { Text = value };
            Grid.SetRow(valueText, row);
            Grid.SetColumn(valueText, 1);
            devInfo.Children.Add(valueText);
        }
    }
}
