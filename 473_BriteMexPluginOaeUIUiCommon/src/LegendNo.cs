namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// The number badge at the start of a legend line: a check box that shows or hides the curve
    /// (LegendLineProperties.Checked) and the curve's number as shown (ShowCurveId) in its legend
    /// colour; a click on the number selects the curve. Its data context is the line's
    /// LegendLineProperties.
    /// </summary>
    public class LegendNo : UserControl
    {
        private readonly CheckBox checkBox = new CheckBox { VerticalAlignment = VerticalAlignment.Center };

        public LegendNo()
        {
            TextBoxCurveId = new TextBox { IsReadOnly = true, Cursor = Cursors.Hand, MinWidth = 18, TextAlignment = TextAlignment.Center };
            TextBoxCurveId.SetBinding(TextBox.TextProperty, new Binding("ShowCurveId") { Mode = BindingMode.OneWay });
            TextBoxCurveId.SetBinding(Control.BackgroundProperty, new Binding("LegendColor") { Mode = BindingMode.OneWay });
            TextBoxCurveId.SetBinding(Control.ForegroundProperty, new Binding("ChangeForeground") { Mode = BindingMode.OneWay });
            TextBoxCurveId.PreviewMouseLeftButtonDown += TextBoxCurveId_PreviewMouseLeftButtonDown;

            checkBox.SetBinding(ToggleButtonIsCheckedProperty, new Binding("Checked") { Mode = BindingMode.OneWay });
            checkBox.Click += CheckBox_Click;

            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(checkBox);
            panel.Children.Add(TextBoxCurveId);
            Content = panel;
        }

        /// <summary> Raised with the curve id and whether the curve is now shown. </summary>
        public event EventHandler<EventArgs<int, bool>> CheckedChanged;

        /// <summary> Raised with the curve id when the number is clicked. </summary>
        public event EventHandler<EventArgs<int>> CurveSelected;

        /// <summary> The curve's number as shown (1-based). </summary>
        public TextBox TextBoxCurveId { get; private set; }

        private static DependencyProperty ToggleButtonIsCheckedProperty
        {
            get { return System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty; }
        }

        private int CurveId
        {
            get
            {
                LegendLineProperties properties = DataContext as LegendLineProperties;
                return properties != null ? properties.CurveId : int.Parse(TextBoxCurveId.Text) - 1;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, new EventArgs<int, bool>(CurveId, checkBox.IsChecked == true));
            }
        }

        private void TextBoxCurveId_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CurveSelected != null)
            {
                CurveSelected(this, new EventArgs<int>(CurveId));
            }
        }
    }
}
