/*
 * Keeps a bindable ColumnInfo collection and the grid's columns in step, matching each column to
 * its entry by the TableHeaders tag read from the column. Grid changes flow into the entries:
 * reordering, a sort-direction change, or the mouse release that ends a column resize calls
 * UpdateColumnInfo, which copies DisplayIndex and SortDirection. A replaced ColumnInfo collection
 * flows the other way through ColumnInfoChangedCallback, which rebuilds sorting and lets each
 * entry apply itself. On load, or at the first ColumnInfo assignment after a load that found none,
 * headed columns get checkbox headers.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;

    [ExcludeFromCodeCoverage]
    public class EnhancedDataGrid : DataGrid
    {
        /// <summary>
        /// The callback runs only when the collection object itself is replaced, not when its items
        /// change.
        /// </summary>
        public static readonly DependencyProperty ColumnInfoProperty = DependencyProperty.Register(
            "ColumnInfo",
            typeof(ObservableCollection<ColumnInfo>),
            typeof(EnhancedDataGrid),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                ColumnInfoChangedCallback));

        /// <summary>
        /// Set on any tracked column's Width change and cleared on the next left-button release, so
        /// a resize drag triggers one update instead of one per width step.
        /// </summary>
        private bool inWidthChange;

        /// <summary>
        /// True while UpdateColumnInfo writes into the entries; ColumnInfoChangedCallback skips
        /// ColumnInfoChanged during that time, so grid-driven writes are not pushed back to the
        /// grid.
        /// </summary>
        private bool updatingColumnInfo;

        /// <summary>
        /// Set when Loaded ran before ColumnInfo was available; the next ColumnInfo assignment
        /// builds the headers and clears it.
        /// </summary>
        public bool DeferredUpdate;

        public ObservableCollection<ColumnInfo> ColumnInfo
        {
            get => (ObservableCollection<ColumnInfo>)GetValue(ColumnInfoProperty);
            set => SetValue(ColumnInfoProperty, value);
        }

        protected override void OnColumnReordered(DataGridColumnEventArgs e)
        {
            UpdateColumnInfo();
            base.OnColumnReordered(e);
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            var sortDirectionChangedHandler = new EventHandler((sender, x) =>
            {
                UpdateColumnInfo();
            });

            var widthPropertyChangedHandler = new EventHandler((sender, x) =>
            {
                inWidthChange = true;
            });

            // Property descriptors watch SortDirection and Width on each column. Handlers attach
            // on Loaded and detach on Unloaded for the columns present at those moments, so
            // columns added later are not tracked.
            var sortDirectionPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataGridColumn.SortDirectionProperty, typeof(DataGridColumn));

            var widthPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn));

            this.Loaded += (sender, x) =>
            {
                foreach (var column in Columns)
                {
                    sortDirectionPropertyDescriptor.AddValueChanged(column, sortDirectionChangedHandler);
                    widthPropertyDescriptor.AddValueChanged(column, widthPropertyChangedHandler);
                }
            };

            this.Loaded += this.EnhancedDataGrid_Loaded;

            this.Unloaded += (sender, x) =>
            {
                foreach (var column in Columns)
                {
                    sortDirectionPropertyDescriptor.RemoveValueChanged(column, sortDirectionChangedHandler);
                    widthPropertyDescriptor.RemoveValueChanged(column, widthPropertyChangedHandler);
                }
            };

            this.Unloaded -= this.EnhancedDataGrid_Loaded;
            base.OnInitialized(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (inWidthChange)
            {
                inWidthChange = false;
                UpdateColumnInfo();
            }

            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Every column with a non-null header needs a ColumnInfo entry with an equal tag, or First
        /// throws InvalidOperationException.
        /// </summary>
        private void InsertCheckboxOnGeneratedColumns()
        {
            foreach (var column in Columns)
            {
                if (column.Header != null)
                {
                    var tableHeaderValue = GetTableHeaderValueForColumn(column);
                    ApplyBinding(ColumnInfo.First(x => x.ColumnTag.Equals(tableHeaderValue)), column);
                }
            }
        }

        /// <summary>
        /// The header template is a horizontal StackPanel whose DataContext is the entry. It holds
        /// a CheckBox bound to IsVisible and a TextBlock bound to PropertyPath, and it replaces any
        /// existing header template.
        /// </summary>
        private static void ApplyBinding(ColumnInfo columnInfo, DataGridColumn gridColumn)
        {
            if (columnInfo != null)
            {
                var headerTemplate = new FrameworkElementFactory(typeof(StackPanel));
                headerTemplate.SetValue(DataContextProperty, columnInfo);
                headerTemplate.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

                var checkBoxTemplate = new FrameworkElementFactory(typeof(CheckBox));
                checkBoxTemplate.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsVisible"));
                checkBoxTemplate.SetValue(MarginProperty, new Thickness(0, 0, 2, 0));
                headerTemplate.AppendChild(checkBoxTemplate);

                var targetTextBlock = new FrameworkElementFactory(typeof(TextBlock));
                targetTextBlock.SetBinding(TextBlock.TextProperty, new Binding("PropertyPath"));
                targetTextBlock.SetValue(MarginProperty, new Thickness(0, 0, 2, 0));
                headerTemplate.AppendChild(targetTextBlock);

                DataTemplate template = new DataTemplate
                {
                    VisualTree = headerTemplate,
                };

                gridColumn.HeaderTemplate = template;
            }
        }

        /// <summary>
        /// Clearing first leaves only the sorts that the entries reapply; a null collection leaves
        /// the grid unsorted. Each entry goes to the first headed column with an equal tag,
        /// together with the column count and SortDescriptions. Entries with no matching column are
        /// ignored.
        /// </summary>
        private void ColumnInfoChanged()
        {
            this.Items.SortDescriptions.Clear();

            if (this.ColumnInfo == null)
            {
                return;
            }

            foreach (var columnInfo in this.ColumnInfo)
            {
                var columnInfo1 = columnInfo;
                var matchingColumn = Columns.Where(gridColumn => gridColumn.Header != null)
                                .Select(gridColumn => new { gridColumn, tagValue = GetTableHeaderValueForColumn(gridColumn) })
                                .Where(c => columnInfo1.ColumnTag == c.tagValue)
                                .Select(c => c.gridColumn)
                                .FirstOrDefault();

                if (matchingColumn != null)
                {
                    columnInfo.Apply(matchingColumn, Columns.Count, this.Items.SortDescriptions);
                }
            }
        }

        /// <summary>
        /// For each entry, stops at the first headed column with an equal tag; entries without a
        /// match keep their old values.
        /// </summary>
        private void UpdateColumnInfo()
        {
            if (this.ColumnInfo == null)
            {
                return;
            }

            updatingColumnInfo = true;
            foreach (var columnInfo in this.ColumnInfo)
            {
                var columnInfoClosure = columnInfo;

                foreach (var gridColumn in Columns)
                {
                    if (gridColumn.Header != null)
                    {
                        var tagValue = GetTableHeaderValueForColumn(gridColumn);

                        if (columnInfoClosure.ColumnTag == tagValue)
                        {
                            columnInfo.DisplayIndex = gridColumn.DisplayIndex;
                            columnInfo.SortDirection = gridColumn.SortDirection;
                            break;
                        }
                    }
                }
            }

            updatingColumnInfo = false;
        }

        private void EnhancedDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (Columns != null && this.ColumnInfo != null)
            {
                InsertCheckboxOnGeneratedColumns();
            }
            else
            {
                DeferredUpdate = true;
            }
        }

        /// <summary>
        /// The deferred header build runs before ColumnInfoChanged, so one assignment supplies the
        /// headers and also sets order and sorting.
        /// </summary>
        private static void ColumnInfoChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = (EnhancedDataGrid)dependencyObject;
            if (dataGrid.DeferredUpdate)
            {
                dataGrid.InsertCheckboxOnGeneratedColumns();
                dataGrid.DeferredUpdate = false;
            }

            if (!dataGrid.updatingColumnInfo)
            {
                dataGrid.ColumnInfoChanged();
            }
        }

        /// <summary>
        /// Dispatches on the column's base type because each Speech column class owns a separate
        /// ColumnTag property. Any other column type, such as DataGridTextColumn, throws
        /// NotSupportedException, so every headed column needs one of these three bases.
        /// </summary>
        private static TableHeaders GetTableHeaderValueForColumn(DependencyObject gridColumn)
        {
            if (gridColumn is DataGridTemplateColumn)
            {
                return (TableHeaders)gridColumn.GetValue(SpeechTemplateColumn.ColumnTagProperty);
            }
            else if (gridColumn is DataGridComboBoxColumn)
            {
                return (TableHeaders)gridColumn.GetValue(SpeechComboBoxColumn.ColumnTagProperty);
            }
            else if (gridColumn is DataGridCheckBoxColumn)
            {
                return (TableHeaders)gridColumn.GetValue(SpeechCheckboxColumn.ColumnTagProperty);
            }
            else
            {
                throw new NotSupportedException("Column is not supported by Speech Dynamic Table");
            }
        }
    }
}
