/*
 * Three DataGrid column types that each carry a ColumnTag of type TableHeaders, which lets
 * EnhancedDataGrid pair a column with its ColumnInfo entry. Each class registers its own ColumnTag
 * property under its own owner type. A tag set through one class's property cannot be read through
 * another's. EnhancedDataGrid reads the tag back by checking whether the column is a
 * DataGridTemplateColumn, DataGridComboBoxColumn or DataGridCheckBoxColumn, and uses the matching
 * property.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;
    using System.Windows;

    [ExcludeFromCodeCoverage]
    public class SpeechTemplateColumn : DataGridTemplateColumn
    {
        /// <summary>
        /// EnhancedDataGrid reads this property for every DataGridTemplateColumn; the default is
        /// null when no tag was set.
        /// </summary>
        public static readonly DependencyProperty ColumnTagProperty =
             DependencyProperty.Register("ColumnTag", typeof(TableHeaders), typeof(SpeechTemplateColumn),
                 new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Returns object rather than TableHeaders, so the caller does the cast.
        /// </summary>
        public static object GetColumnTag(DependencyObject dependencyObject)
        {
            return dependencyObject.GetValue(ColumnTagProperty);
        }

        public static void SetColumnTag(DependencyObject dependencyObject, TableHeaders value)
        {
            dependencyObject.SetValue(ColumnTagProperty, value);
        }
    }

    [ExcludeFromCodeCoverage]
    public class SpeechComboBoxColumn : DataGridComboBoxColumn
    {
        /// <summary>
        /// EnhancedDataGrid reads this property for every DataGridComboBoxColumn.
        /// </summary>
        public static readonly DependencyProperty ColumnTagProperty =
             DependencyProperty.Register("ColumnTag", typeof(TableHeaders), typeof(SpeechComboBoxColumn),
                 new FrameworkPropertyMetadata(null));

        public static object GetColumnTag(DependencyObject dependencyObject)
        {
            return dependencyObject.GetValue(ColumnTagProperty);
        }

        public static void SetColumnTag(DependencyObject dependencyObject, TableHeaders value)
        {
            dependencyObject.SetValue(ColumnTagProperty, value);
        }
    }

    [ExcludeFromCodeCoverage]
    public class SpeechCheckboxColumn : DataGridCheckBoxColumn
    {
        /// <summary>
        /// EnhancedDataGrid reads this property for every DataGridCheckBoxColumn.
        /// </summary>
        public static readonly DependencyProperty ColumnTagProperty =
             DependencyProperty.Register("ColumnTag", typeof(TableHeaders), typeof(SpeechCheckboxColumn),
                 new FrameworkPropertyMetadata(null));

        public static object GetColumnTag(DependencyObject dependencyObject)
        {
            return dependencyObject.GetValue(ColumnTagProperty);
        }

        public static void SetColumnTag(DependencyObject dependencyObject, TableHeaders value)
        {
            dependencyObject.SetValue(ColumnTagProperty, value);
        }
    }
}
