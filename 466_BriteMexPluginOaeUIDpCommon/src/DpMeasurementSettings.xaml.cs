/*
 * Shows a measurement settings window tinted with the ear colour, with a legend colour swatch and
 * a header whose text colour is chosen from the swatch colour. The settings grid is striped: on
 * each size change, earlier stripes are removed and a fresh Border is placed behind every visible
 * cell, alternating lavender and white down each column.
 */
namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Utility;

    /// <summary>
    /// Interaction logic for DpMeasurementSettings.xaml
    /// </summary>
    public partial class DpMeasurementSettings : MeasureWindow
    {
        private bool _result;

        private static readonly object StripeTag = new object();

        private Point ScrPoint { get; set; }

        public DpMeasurementSettings(Brush earColor, string curveId, string headerText, Point scrPt, Brush legendLineColor)
        {
            EarColor = earColor;
            CurveId = curveId;
            this.HeaderText = headerText;
            ScrPoint = scrPt;
            LegendLineColor = legendLineColor;

            // The values are stored first and applied to the named elements only after
            // InitializeComponent, when those elements exist.
            this.InitializeComponent();
            this.boMeasSettings.Background = this.EarColor;
            this.headerTxtBlock.Text = this.HeaderText;
            this.boLegendColor.Background = this.LegendLineColor;
            this.headerTxtBlock.Foreground = ColorUtility.GetBlackOrWhite(this.boLegendColor.Background);
        }

        private string CurveId { get; set; }

        private Brush EarColor { get; set; }

        private Brush LegendLineColor { get; set; }

        private string HeaderText { get; set; }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            this._result = false;
            this.Close();
        }

        private void cmdHelp_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("this is not implemented yet");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void commonMeasSettingsGrid_Initialized(object sender, EventArgs e)
        {
        }

        public override void OnApplyTemplate()
        {
        }

        private void commonMeasSettingsGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var grid = (Grid)sender;
            // Walks backwards so RemoveAt does not shift children not yet visited; only Borders
            // tagged with StripeTag are removed, so the grid's real content stays.
            for (int i = grid.Children.Count - 1; i >= 0; i--)
            {
                var oldBorder = grid.Children[i] as Border;
                if (oldBorder != null && oldBorder.Tag == StripeTag)
                {
                    grid.Children.RemoveAt(i);
                }
            }

            for (int counter = 0; counter < grid.ColumnDefinitions.Count; counter++)
            {
                // The colour counter restarts for each column and advances only on visible rows,
                // so stripes keep alternating across collapsed rows: heights 20, 0, 20 give
                // lavender, nothing, white.
                int you = 0;
                for (int iii = 0; iii < grid.RowDefinitions.Count; iii++)
                {
                    // A row counts as visible when its height, rounded to one decimal, is above
                    // zero, so a height of 0.04 is treated as collapsed.
                    if (Math.Round(grid.RowDefinitions[iii].ActualHeight, 1) > 0)
                    {
                        var EvenBorder = new Border();
                        // Tagged so the next size change removes it before adding new stripes.
                        EvenBorder.Tag = StripeTag;
                        grid.Children.Add(EvenBorder);
                        if (you % 2 != 0)
                        {
                            EvenBorder.Background = new SolidColorBrush(Colors.White);
                        }
                        else
                        {
                            EvenBorder.Background = new SolidColorBrush(Colors.Lavender);
                        }

                        // A ZIndex of -10 keeps the stripe behind the cell's content.
                        EvenBorder.SetValue(Panel.ZIndexProperty, -10);
                        EvenBorder.SetValue(Grid.RowProperty, iii);
                        EvenBorder.SetValue(Grid.ColumnProperty, counter);
                        you++;
                    }
                }
            }
        }
    }
}
