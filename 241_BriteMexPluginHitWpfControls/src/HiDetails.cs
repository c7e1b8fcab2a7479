using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Data;

namespace BriteMex.Plugin.Hit.WpfControls
{
    /// <summary>
    /// The details of the measured hearing instrument on the standard test screen: its type and
    /// serial number, stored with the ear's HIT data, and the battery the HIT box reports. The
    /// details can be edited while the test handler allows testing.
    /// </summary>
    public class HiDetails : UserControl
    {
        private readonly TextBox typeName = new TextBox();
        private readonly TextBox serialNo = new TextBox();
        private readonly TextBlock battery = new TextBlock();
        private bool updating;

        public HiDetails()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            AddRow(grid, 0, StringResource.HiTypeName, typeName);
            AddRow(grid, 1, StringResource.HiSerialNo, serialNo);
            AddRow(grid, 2, StringResource.Battery, battery);
            Content = new GroupBox { Header = StringResource.HiDetails, Content = grid };
        }

        /// <summary>
        /// The ear whose details are shown.
        /// </summary>
        public Func<EarStates> GetEarState { private get; set; }

        /// <summary>
        /// Shows the stored details and stores what the user enters.
        /// </summary>
        public void Initialize()
        {
            typeName.LostFocus += (sender, e) => StoreHiData();
            serialNo.LostFocus += (sender, e) => StoreHiData();
            HitDataChanged(HiTestTypes.None);
        }

        /// <summary>
        /// Shows the details stored for the current ear.
        /// </summary>
        public void HitDataChanged(HiTestTypes runningTest)
        {
            HiData hiData = DataHandler.Instance.QueryHiData(GetEarState());
            updating = true;
            typeName.Text = hiData.TypeName;
            serialNo.Text = hiData.SerialNo;
            updating = false;
        }

        public void UpdateBattery(Battery battery, TestHandler.CanTestResult canTest)
        {
            this.battery.Text = Converter.ToNiceString(battery);
            CanTestChanged(canTest);
        }

        /// <summary>
        /// The details may be edited only while a test could be started.
        /// </summary>
        public void CanTestChanged(TestHandler.CanTestResult canTest)
        {
            bool editable = canTest == TestHandler.CanTestResult.Yes;
            typeName.IsReadOnly = !editable;
            serialNo.IsReadOnly = !editable;
        }

        private void StoreHiData()
        {
            if (updating || typeName.IsReadOnly)
            {
                return;
            }
            HiData stored = DataHandler.Instance.QueryHiData(GetEarState());
            if (stored.TypeName != typeName.Text || stored.SerialNo != serialNo.Text)
            {
                DataHandler.Instance.SetHiData(GetEarState(), typeName.Text, serialNo.Text);
            }
        }

        private static void AddRow(Grid grid, int row, string label, FrameworkElement value)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var text = new TextBlock { Text = label, Margin = new Thickness(0, 2, 6, 2) };
            Grid.SetRow(text, row);
            Grid.SetColumn(text, 0);
            Grid.SetRow(value, row);
            Grid.SetColumn(value, 1);
            grid.Children.Add(text);
            grid.Children.Add(value);
        }
    }
}
