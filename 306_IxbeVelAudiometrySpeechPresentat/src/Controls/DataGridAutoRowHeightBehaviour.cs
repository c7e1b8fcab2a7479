/*
 * Attached behaviour that stretches a DataGrid's rows so that together they fill its height.
 * Setting AutoFitRowHeight to true subscribes to SizeChanged and sizes the rows at once. Setting
 * it to false unsubscribes and leaves the last RowHeight in place. After that, each height change
 * recomputes RowHeight from the grid's ActualHeight.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    // Refer:
    // https://stackoverflow.com/questions/18293024/how-to-have-two-row-heights-in-datagrid-silverlight
    // https://stackoverflow.com/questions/12495256/wpf-datagrid-row-height-not-change-with-datagrid-size-changes
    [ExcludeFromCodeCoverage]
    public class DataGridAutoRowHeightBehaviour
    {
        /// <summary>
        /// With a default of false, the callback first runs when a grid sets the property to true.
        /// </summary>
        public static readonly DependencyProperty AutoFitRowHeightProperty = DependencyProperty.RegisterAttached(
            "AutoFitRowHeight",
            typeof(bool),
            typeof(DataGridAutoRowHeightBehaviour),
            new UIPropertyMetadata(false, OnAutoFitRowHeightWhenGridSizeChanged));

        public static bool GetAutoFitRowHeight(DataGrid dataGrid)
        {
            return (bool)dataGrid.GetValue(AutoFitRowHeightProperty);
        }

        public static void SetAutoFitRowHeight(DataGrid dataGrid, bool value)
        {
            dataGrid.SetValue(AutoFitRowHeightProperty, value);
        }

        private static void OnAutoFitRowHeightWhenGridSizeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                dataGrid.SizeChanged += OnDataGridSizeChanged;
                // On a grid that is not laid out yet, ActualHeight is 0, so the result goes
                // negative and rows get MinRowHeight until the first SizeChanged.
                UpdateGridRows(dataGrid);
            }
            else
            {
                dataGrid.SizeChanged -= OnDataGridSizeChanged;
            }
        }

        private static void OnDataGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only size changes raised by the grid itself are handled, and only when the height
            // changed and the grid has rows.
            if (sender != e.OriginalSource)
            {
                return;
            }

            var dataGrid = e.OriginalSource as DataGrid;
            if (dataGrid != null && dataGrid.Items != null && dataGrid.Items.Count > 0 && e.HeightChanged)
            {
                UpdateGridRows(dataGrid);
            }
        }

        /// <summary>
        /// The space left after the header, minus one unit per row, is shared evenly and floored at
        /// MinRowHeight. Example: ActualHeight 300, ColumnHeaderHeight 30 and 5 items give (300 -
        /// 30 - 5) / 5 = 53; with MinRowHeight 60 the rows get 60 instead. A NaN header height is
        /// not subtracted, and an empty grid keeps its RowHeight.
        /// </summary>
        private static void UpdateGridRows(DataGrid dataGrid)
        {
            if (dataGrid.Items != null && dataGrid.Items.Count > 0)
            {
                var newRowHeight = dataGrid.ActualHeight;
                if (!double.IsNaN(dataGrid.ColumnHeaderHeight))
                {
                    newRowHeight -= dataGrid.ColumnHeaderHeight;
                }

                newRowHeight -= dataGrid.Items.Count;
                newRowHeight /= dataGrid.Items.Count;

                if (newRowHeight > dataGrid.MinRowHeight)
                {
                    dataGrid.RowHeight = newRowHeight;
                }
                else
                {
                    dataGrid.RowHeight = dataGrid.MinRowHeight;
                }
            }
        }
    }
}
