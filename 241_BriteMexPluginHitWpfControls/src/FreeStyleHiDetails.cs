/*
 * Builds the free-style HI details panel in code: a group box around a two-column grid, with
 * labels on the left and bound values on the right. The control creates its own view model and
 * makes it the DataContext, so every binding path names a property of FreeStyleHiDetailsVM. Type
 * and serial number are two-way text boxes gated by HiDataEnabled, and the battery label and text
 * are one-way. The view model raises PropertyChanged only when a value really changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BriteMex.Plugin.Hit.WpfControls
{
    /// <summary>
    /// The details of the measured hearing instrument on the free-style screen: type and serial
    /// number, which the user may edit while HiDataEnabled, and the battery. The screen fills
    /// and reads them through HiDetailsVM.
    /// </summary>
    public class FreeStyleHiDetails : UserControl
    {
        public FreeStyleHiDetails()
        {
            HiDetailsVM = new FreeStyleHiDetailsVM();
            // Setting another DataContext from outside would move every binding off HiDetailsVM,
            // so edits would no longer reach it.
            DataContext = HiDetailsVM;

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The star column takes all remaining width, so the value boxes stretch while the
            // labels keep their natural size.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            AddRow(grid, 0, Label(StringResource.HiTypeName), EditBox("TypeName"));
            AddRow(grid, 1, Label(StringResource.HiSerialNo), EditBox("SerialNo"));
            // Starts with no text; the binding supplies it.
            var batteryLabel = Label(null);
            batteryLabel.SetBinding(TextBlock.TextProperty, new Binding("BatteryPillLabelText"));
            var battery = new TextBlock();
            battery.SetBinding(TextBlock.TextProperty, new Binding("BatteryText"));
            AddRow(grid, 2, batteryLabel, battery);
            Content = new GroupBox { Header = StringResource.HiDetails, Content = grid };
        }

        public FreeStyleHiDetailsVM HiDetailsVM { get; private set; }

        private static TextBox EditBox(string path)
        {
            var box = new TextBox();
            // With LostFocus the typed text reaches TypeName or SerialNo only when the box loses
            // focus, so reading the view model while the user is still typing gives the old value.
            box.SetBinding(TextBox.TextProperty, new Binding(path) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
            box.SetBinding(UIElement.IsEnabledProperty, new Binding("HiDataEnabled"));
            return box;
        }

        private static TextBlock Label(string text)
        {
            return new TextBlock { Text = text, Margin = new Thickness(0, 2, 6, 2) };
        }

        /// <summary>
        /// row must be the index of the row definition this call adds, so callers pass 0, 1, 2 in
        /// order.
        /// </summary>
        private static void AddRow(Grid grid, int row, FrameworkElement label, FrameworkElement value)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            Grid.SetRow(value, row);
            Grid.SetColumn(value, 1);
            grid.Children.Add(label);
            grid.Children.Add(value);
        }
    }

    /// <summary>
    /// What the free-style HI details show; a change of TypeName or SerialNo is reported through
    /// PropertyChanged, where the screen stores it with the ear's HIT data.
    /// </summary>
    public class FreeStyleHiDetailsVM : INotifyPropertyChanged
    {
        private string typeName = "";
        private string serialNo = "";
        /// <summary>
        /// Starts true, so both boxes are editable until the screen sets it false.
        /// </summary>
        private bool hiDataEnabled = true;
        private string batteryText = "";
        private string batteryPillLabelText = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public string TypeName
        {
            get { return typeName; }
            set { Set(ref typeName, value, "TypeName"); }
        }

        public string SerialNo
        {
            get { return serialNo; }
            set { Set(ref serialNo, value, "SerialNo"); }
        }

        public bool HiDataEnabled
        {
            get { return hiDataEnabled; }
            set { Set(ref hiDataEnabled, value, "HiDataEnabled"); }
        }

        public string BatteryText
        {
            get { return batteryText; }
            set { Set(ref batteryText, value, "BatteryText"); }
        }

        public string BatteryPillLabelText
        {
            get { return batteryPillLabelText; }
            set { Set(ref batteryPillLabelText, value, "BatteryPillLabelText"); }
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            // object.Equals compares strings by value and bools after boxing, so setting TypeName
            // to the text it already holds raises nothing.
            if (Equals(field, value))
                return;
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
