/*
 * A DataGrid template column with a settable ColumnName; it returns the cell element built by the
 * base class, cast to ContentPresenter.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    public class SpeechTableTemplateColumn : DataGridTemplateColumn
    {
        public string ColumnName { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            return (ContentPresenter)base.GenerateElement(cell, dataItem);
        }
    }
}
