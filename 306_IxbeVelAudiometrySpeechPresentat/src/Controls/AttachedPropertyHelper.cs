/*
 * Attached properties that wire behaviour into a WPF DataGrid through event handlers and the
 * grid's Tag. Setting NotifyDisplayIndexChanged to true subscribes to column reordering. Each
 * reorder then writes a DisplayIndexItem with the column's new index and header text into Tag,
 * where outside bindings can read it. Setting MultiColumnSpanningRow to a non-empty string stores
 * that string in Tag and hooks Initialized, which copies a ControlTemplate out of the
 * "SpanRowStyle" resource into a static field shared by all grids. Both properties write to the
 * same Tag, so on one grid the later write replaces the earlier value.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public static class AttachedPropertyHelper
    {
        public static readonly DependencyProperty NotifyDisplayIndexChangedProperty = DependencyProperty.RegisterAttached(
            "NotifyDisplayIndexChanged",
            typeof(Boolean),
            typeof(AttachedPropertyHelper),
            new UIPropertyMetadata(OnValueChanged));

        public static bool GetNotifyDisplayIndexChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(NotifyDisplayIndexChangedProperty);
        }

        public static void SetNotifyDisplayIndexChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(NotifyDisplayIndexChangedProperty, value);
        }

        private static void OnValueChanged(
          DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            DataGrid dataGrid = d as DataGrid;
            // Only a change to true on a DataGrid attaches the handler. A change to false, or a
            // target that is not a DataGrid, does nothing, so an existing subscription stays.
            if (dataGrid != null && (bool)e.NewValue)
            {
                // Removing before adding keeps exactly one subscription when the value goes true,
                // false and true again, so one reorder is not reported twice.
                dataGrid.ColumnDisplayIndexChanged -= dataGrid_ColumnDisplayIndexChanged;
                dataGrid.ColumnDisplayIndexChanged += dataGrid_ColumnDisplayIndexChanged;
            }
        }

        private static void dataGrid_ColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid != null)
            {
                DisplayIndexItem displayIndexItem = new DisplayIndexItem();
                displayIndexItem.DisplayIndex = e.Column.DisplayIndex;
                // The header may be any object, so its ToString text is stored; a null header
                // gives a null Header.
                displayIndexItem.Header = e.Column.Header != null ? e.Column.Header.ToString() : null;
                // Use the tag to inform the outside
                grid.SetValue(FrameworkElement.TagProperty, displayIndexItem);
            }
        }

        public static readonly DependencyProperty MultiColumnSpanningRowProperty = DependencyProperty.RegisterAttached(
            "MultiColumnSpanningRow",
            typeof(String),
            typeof(AttachedPropertyHelper),
            new UIPropertyMetadata(OnRowContextChanged));

        public static String GetMultiColumnSpanningRow(DependencyObject obj)
        {
            return (String)obj.GetValue(MultiColumnSpanningRowProperty);
        }

        public static void SetMultiColumnSpanningRow(DependencyObject obj, String value)
        {
            obj.SetValue(MultiColumnSpanningRowProperty, value);
        }

        private static void OnRowContextChanged(
          DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            DataGrid dataGrid = d as DataGrid;
            // Null or empty strings leave Tag and the handlers as they were.
            if (dataGrid != null && !String.IsNullOrEmpty((string)e.NewValue))
            {
                // Tag now holds the name that Grid_OnInitialized compares against the style
                // setter's property name.
                dataGrid.Tag = e.NewValue;
                ResetHandlers(dataGrid);
            }
        }

        private static void ResetHandlers(DataGrid dataGrid)
        {
            // Same remove-then-add order as above, so repeated non-empty values never stack
            // handlers.
            dataGrid.Initialized -= Grid_OnInitialized;
            dataGrid.LoadingRow -= Grid_OnLoadingRow;

            dataGrid.Initialized += Grid_OnInitialized;
            dataGrid.LoadingRow += Grid_OnLoadingRow;
        }

        private static void Grid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        /// <summary>
        /// Static, so every grid using MultiColumnSpanningRow writes to this one field, and the
        /// last matching grid to initialize decides its value.
        /// </summary>
        private static ControlTemplate spanRowTemplate;

        private static void Grid_OnInitialized(object sender, EventArgs e)
        {
            var grid = (DataGrid)sender;
            // FindResource throws if no "SpanRowStyle" resource is in scope. The casts expect a
            // Style whose first setter is a Setter, with a ControlTemplate value when the names
            // match.
            var setter = (Setter)((Style)grid.FindResource("SpanRowStyle")).Setters[0];
            // Compares the setter's dependency property name with the string stored in Tag by
            // OnRowContextChanged; with a Tag that is not that string, Equals gives false and
            // nothing is stored.
            if (setter.Property.Name.Equals(grid.Tag))
            {
                spanRowTemplate = (ControlTemplate)setter.Value;
            }
        }
    }
}
