using BriteMex.Plugin.Oae.UI.UiCommon;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon;

/// <summary>
/// This class shows measurement settings as header and as legend when showing graphs.
/// </summary>
public partial class TeMeasurementSettings : MeasureControl.MeasureWindow {
    public string CurveId { get; set; }

    public Brush EarColor { get; set; }

    public Brush LegendLineColor { get; set; }

    public string HeaderText { get; set; }

    private bool _result { get; set; }

    /// <summary>
    /// Gets or sets the SCR pt of the window.
    /// </summary>
    /// <value>
    /// The SCR pt.
    /// </value>
    public Point ScrPoint { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="TeMeasurementSettings"/> class.
    /// </summary>
    /// <param name="earColor">Color of the ear.</param>
    /// <param name="curveId">Current curveId.</param>
    /// <param name="headerText">Header text.</param>
    /// <param name="scrPt">ScrPt of window location.</param>
    /// <param name="legendLineColor">Color of the legend line.</param>
    public TeMeasurementSettings(Brush earColor, string curveId, string headerText, Point scrPt, Brush legendLineColor) : base() {
        EarColor = earColor;
        CurveId = curveId;
        HeaderText = headerText;
        ScrPoint = scrPt;
        LegendLineColor = legendLineColor;

        InitializeComponent();

        boMeasSettings.Background = EarColor;
        headerTxtBlock.Text = HeaderText;
        boLegendColor.Background = LegendLineColor;
        // The cast assumes LegendLineColor is a SolidColorBrush; a null or gradient brush throws
        // here. The header text is drawn in black or white, chosen from that colour.
        headerTxtBlock.Foreground = ColorUtility.GetBlackOrWhite(boLegendColor.Background);
    }

    /// <summary>
    /// Handles the Loaded event of the Window control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void Window_Loaded(object sender, RoutedEventArgs e) {
        // Width and Height are the fixed 320 x 400 from the XAML, so the window's bottom-right
        // corner lands on ScrPoint. For example, a point at (1000, 800) puts the window at Left
        // 680, Top 400.
        Left = ScrPoint.X - Width;
        Top = ScrPoint.Y - Height;
    }

    /// <summary>
    /// Handles the SizeChanged event of the commonMeasSettingsGrid control.
    /// Draws alternating background lines for grid.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
    private void commonMeasSettingsGrid_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e) {
        Grid gd = (Grid)sender;

        for (int i = 0; i < gd.ColumnDefinitions.Count; i++) {
            // lineNumber restarts for each column, so every column is striped the same way
            // starting at its first visible row.
            int lineNumber = 0; // So only even lines are marked

            for (int j = 0; j < gd.RowDefinitions.Count; j++) {
                // Rows that collapse to zero height get no stripe and do not advance lineNumber,
                // so the white and lavender stripes keep alternating over the visible rows only.
                if (Math.Round(gd.RowDefinitions[j].ActualHeight, 1) > 0) {
                    Border brd = new Border();
                    // Every size change adds a new set of Borders and never removes the old ones,
                    // so Children grows with each resize.
                    gd.Children.Add(brd);

                    // Only mark even lines
                    if (lineNumber % 2 != 0) {
                        brd.Background = new SolidColorBrush(Colors.White);
                    } else {
                        brd.Background = new SolidColorBrush(Colors.Lavender);
                    }

                    // Set the right placement
                    brd.SetValue(Panel.ZIndexProperty, -10);
                    brd.SetValue(Grid.RowProperty, j);
                    brd.SetValue(Grid.ColumnProperty, i);

                    // Increment Linenumber
                    lineNumber += 1;
                }
            }
        }
    }


}
