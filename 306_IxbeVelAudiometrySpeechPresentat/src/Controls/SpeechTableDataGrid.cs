/*
 * A WPF DataGrid that builds its columns from the properties of the bound rows and styles them
 * from a parallel list of HeaderItem entries held in ColumnSource. Auto-generation pairs each new
 * column with the ColumnSource entry at the same position, and picks a text, content, intensity or
 * image-header template for it. After that, on Loaded and whenever a non-empty observed
 * ItemsSource changes, HeaderColumnSourceChanged reorders the existing columns by matching their
 * header text to entry names. It then applies display indexes, image headers and visibility, and
 * queues a background pass that stretches the last visible column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    [ExcludeFromCodeCoverage]
    public class SpeechTableDataGrid : DataGrid
    {
        /// <summary>
        /// Changes run HeaderColumnSourceChanged, but that callback does nothing until both the old
        /// and new values are non-null, so the first assignment takes effect only through the
        /// Loaded handler.
        /// </summary>
        public static readonly DependencyProperty ColumnSourceProperty =
            DependencyProperty.Register("ColumnSource", typeof(IList), typeof(SpeechTableDataGrid), new UIPropertyMetadata(HeaderColumnSourceChanged));
        public IList ColumnSource
        {
            get { return (IList)GetValue(ColumnSourceProperty); }
            set { SetValue(ColumnSourceProperty, value); }
        }
        /// <summary>
        /// Moves the CollectionChanged subscription from the old source to the new one, so only the
        /// current rows can trigger a column refresh.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            var observableCollection = oldValue as INotifyCollectionChanged;
            if (observableCollection != null)
            {
                observableCollection.CollectionChanged -= SpeechTableCollectionChanged; ;
            }
            base.OnItemsSourceChanged(oldValue, newValue);
            observableCollection = ItemsSource as INotifyCollectionChanged;
            if (observableCollection != null)
            {
                observableCollection.CollectionChanged += SpeechTableCollectionChanged;
            }
        }

        /// <summary>
        /// Re-applies the ColumnSource layout after the rows change; a sender that is not an
        /// IEnumerable&lt;object&gt;, or that holds no rows, is ignored.
        /// </summary>
        private void SpeechTableCollectionChanged(object sender, NotifyCollectionChangedEventArgs ev)
        {
            if (sender is IEnumerable<Object> collection)
            {
                if (collection.Any())
                {
                    SpeechTableDataGrid_Loaded(sender, null);
                }
            }
        }

        /// <summary>
        /// NewValue must be a list of HeaderItem. The method is skipped when either value is null,
        /// so the first assignment waits for Loaded, and it is also skipped while the grid is not
        /// visible.
        /// </summary>
        private static void HeaderColumnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == null || e.NewValue == null)
                return;

            var dataGrid = (DataGrid)d;
            if (dataGrid.Visibility != Visibility.Visible)
            {
                return;
            }
            var oldValue = (IList<HeaderItem>)e.NewValue;
            // The snapshot is taken before Clear so the same column objects can be added back in
            // the new order.
            var origincol = dataGrid.Columns.ToList();

            dataGrid.Columns.Clear();

            for (int i = 0; i < oldValue.Count; i++)
            {
                var newItemAtCurrentPosition = oldValue[i];
                // Matching is by header text against the entry name, and headers are cast to
                // string, so every non-null header must be a string; a column with no matching
                // entry keeps its current DisplayIndex.
                var column = origincol.FirstOrDefault(c => c.Header != null && (string)c.Header == newItemAtCurrentPosition.Name);
                if (column != null)
                {
                    // With entries Ear (DisplayId 0) and Score (DisplayId 1), Ear gets index 0 and
                    // Score gets 1, and the loop below adds Ear back before Score.
                    column.DisplayIndex = newItemAtCurrentPosition.DisplayId;

                    if (newItemAtCurrentPosition.HeaderLink is Uri headerUri)
                    {
                        var image = new FrameworkElementFactory(typeof(Image));
                        image.SetValue(Image.SourceProperty, new BitmapImage(headerUri));
                        image.SetValue(MarginProperty, new Thickness(5, 3, 5, 3));
                        var dataTemplate =
                            new DataTemplate
                            {
                                VisualTree = image
                            };
                        column.HeaderTemplate = dataTemplate;
                    }
                    else
                    {
                        // An entry without a Uri link drops any earlier image template, so the
                        // plain header text shows again.
                        column.HeaderTemplate = null;
                    }
                }
            }
            foreach (var col in origincol.OrderBy(t => t.DisplayIndex))
            {
                dataGrid.Columns.Add(col);
            }

            if (dataGrid.Columns.Count > 0)
            {
                foreach (HeaderItem item in oldValue)
                {
                    // Visibility is applied by display position, not by name, so each DisplayId
                    // must lie within the current column range or ColumnFromDisplayIndex throws.
                    dataGrid.ColumnFromDisplayIndex(item.DisplayId).Visibility = item.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            // Queued at Background priority so the width change runs after the pending layout of
            // the rebuilt columns.
            dataGrid.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => ForceRedrawLastColumn(dataGrid)));
        }

        /// <summary>
        /// Takes the visible column with the highest display index and gives it a star width of 1,
        /// so it fills the width left over.
        /// </summary>
        private static void ForceRedrawLastColumn(DataGrid dataGrid)
        {
            var lastColumn = dataGrid.Columns
                .Where(x => x.Visibility == Visibility.Visible)
                .OrderBy(c => c.DisplayIndex)
                .LastOrDefault();

            if (lastColumn is not null)
            {
                if (double.IsNaN(lastColumn.ActualWidth))
                {
                    lastColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                    dataGrid.UpdateLayout();
                }
                else
                {
                    dataGrid.UpdateLayout();
                    // Uses a star factor of 1, matching the other star columns, so it fills the
                    // rest alongside them.
                    lastColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                }
            }
        }

        /// <summary>
        /// The column being generated takes the ColumnSource entry at index Columns.Count, so
        /// properties must arrive in ColumnSource order; cancelled properties add no column and use
        /// up no entry. ColumnSource must be set before generation starts.
        /// </summary>
        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.PropertyType == typeof(Brush) || e.PropertyType == typeof(bool) || e.PropertyType == typeof(Visibility))
            {
                e.Column = null;
                e.Cancel = true;
                return;
            }

            var count = Columns.Count;
            // If there are more generated columns than entries, the column is kept as generated,
            // with no header style or display index applied.
            if (ColumnSource.Count <= count)
                return;

            // With two columns already generated, this column takes ColumnSource[2].
            var item = (HeaderItem)ColumnSource[count];

            if (item.HeaderLink != null) // Handle Symbol Header.
            {
                // Only a link whose runtime type is exactly Uri gets an image header; any other
                // non-null link keeps the default column, which still gets the style and DisplayId
                // below.
                if (item.HeaderLink.GetType() == typeof(Uri))
                {
                    var column = CreateImageHeaderColumn(item);
                    var template = CreateCellTemplate(e.PropertyName, e.PropertyType);

                    column.Width = new DataGridLength(0, DataGridLengthUnitType.Auto);
                    column.CellTemplate = template;
                    e.Column = column;
                }
            }
            else if (e.PropertyName == "Intensity")
            {
                DataGridTemplateColumn template = new();
                // The IntensityTemplate resource must resolve from this grid, or FindResource
                // throws.
                template.CellTemplate = (DataTemplate)FindResource("IntensityTemplate");
                template.Width = DataGridLength.Auto;
                e.Column = template;
                e.Column.Header = item.Name;
            }
            else if (e.PropertyName == "MaskingIntensity")
            {
                // Cancelled like the filtered types, so it also uses up no ColumnSource entry.
                e.Column = null;
                e.Cancel = true;
                return;
            }
            else
            {
                e.Column = CreateTextTemplate(e, item);
                e.Column.Header = item.Name;
            }

            // Applies to every column that reaches this point, replacing the ImageHeaderStyle set
            // by CreateImageHeaderColumn.
            e.Column.HeaderStyle = (Style)FindResource("ColumnHeaderStyle");

            e.Column.DisplayIndex = item.DisplayId;
        }

        private static DataGridTemplateColumn CreateTextTemplate(DataGridAutoGeneratingColumnEventArgs e, HeaderItem item)
        {
            DataGridTemplateColumn template = new();

            var dataTemplate = CreateCellTemplate(e.PropertyName, e.PropertyType);

            template.Width =
                item.IsStarWidth
                    ? new DataGridLength(1, DataGridLengthUnitType.Star)
                    : DataGridLength.Auto;
            template.CellTemplate = dataTemplate;
            return template;
        }
        /// <summary>
        /// Object-typed values are shown through a ContentControl and all other types as centred
        /// text, each bound to the row property of the same name.
        /// </summary>
        private static DataTemplate CreateCellTemplate(string propertyName, Type propertyType)
        {
            var binding = new Binding(propertyName);

            FrameworkElementFactory controlFactory;

            if (propertyType == typeof(object))
            {
                controlFactory = new FrameworkElementFactory(typeof(ContentControl));
                controlFactory.SetBinding(ContentControl.ContentProperty, binding);
                SetCellTemplateBinding(controlFactory, binding);

                if (propertyName == "UnmaskedSymbol")
                {
                    // Set after SetCellTemplateBinding, so it replaces the ColorBrush foreground
                    // binding for the symbol columns.
                    controlFactory.SetBinding(Control.ForegroundProperty, new Binding("TargetEarSymbolColorBrush"));
                }
                else if (propertyName == "MaskedSymbol")
                {
                    controlFactory.SetBinding(Control.ForegroundProperty, new Binding("MaskSymbolColorBrush"));
                }
            }
            else
            {
                controlFactory = new FrameworkElementFactory(typeof(TextBlock));

                if (propertyType == typeof(Double))
                {
                    // Double values get the NaN converter unless a branch below replaces it.
                    binding.Converter = new DoubleNaNToNullValueConverter();
                }

                if (propertyName == "AllCorrectScore")
                {
                    // Replaces any NaN converter with one-decimal rounding; TargetNullValue shows
                    // a null result as an empty cell.
                    binding.Converter = new DoubleToRoundOffValueConverter() { FormatString = "F1" ,DebugString="CreateCellTemplate.AllCorrectScore" };
                    binding.TargetNullValue = "";
                }
                else if (propertyName == "Score")
                {
                    binding.Converter = new DoubleToRoundOffValueConverter() { FormatString = "F1", DebugString = "CreateCellTemplate.Score" };
                    binding.TargetNullValue = "";
                }
                else if (propertyName == "Index")
                {
                    binding.Converter = new IndexplusOneConverter();
                }

                controlFactory.SetBinding(TextBlock.TextProperty, binding);
                SetCellTemplateBinding(controlFactory, binding);
            }

            return new DataTemplate { VisualTree = controlFactory };
        }

        /// <summary>
        /// Header stays item.Name so HeaderColumnSourceChanged can still find the column by name,
        /// while the header template shows only the image.
        /// </summary>
        private DataGridTemplateColumn CreateImageHeaderColumn(HeaderItem item)
        {
            var image = new FrameworkElementFactory(typeof(Image));
            image.SetValue(Image.SourceProperty, new BitmapImage((Uri)item.HeaderLink));
            image.SetValue(MarginProperty, new Thickness(5, 3, 5, 3));

            var dataTemplate =
                new DataTemplate
                {
                    VisualTree = image
                };
            return new DataGridTemplateColumn
            {
                Header = item.Name,
                HeaderTemplate = dataTemplate,
                HeaderStyle = (Style)FindResource("ImageHeaderStyle")
            };
        }

        /// <summary>
        /// Shared cell look: the foreground comes from the row's ColorBrush property, with 5-unit
        /// side margins and centring in both directions.
        /// </summary>
        private static void SetCellTemplateBinding(FrameworkElementFactory controlFactory, Binding contentBinding)
        {
            controlFactory.SetBinding(Control.ForegroundProperty, new Binding("ColorBrush"));
            controlFactory.SetValue(MarginProperty, new Thickness(5, 0, 5, 0));
            controlFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            controlFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Removing the handler before adding it keeps a single Loaded subscription even if
            // initialization runs more than once.
            this.Loaded -= new RoutedEventHandler(SpeechTableDataGrid_Loaded);
            this.Loaded += new RoutedEventHandler(SpeechTableDataGrid_Loaded);
        }

        /// <summary>
        /// Passes the current ColumnSource as both the old and new value, which gets past the null
        /// guard that skipped the first assignment; SpeechTableCollectionChanged also calls this
        /// with null args.
        /// </summary>
        private void SpeechTableDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (ColumnSource != null && ColumnSource.Count > 0)
            {
                var args = new DependencyPropertyChangedEventArgs(ColumnSourceProperty, ColumnSource, ColumnSource);
                HeaderColumnSourceChanged(this, args);
            }
        }
    }
}
