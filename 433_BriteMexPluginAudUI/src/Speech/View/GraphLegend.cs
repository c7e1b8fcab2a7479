using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
    /// <summary>
    /// The legend under the speech graph (GraphLegendHandler drives it): one row per speech curve
    /// with its symbol, test, ear, transducer, aiding and info. The info can be edited; the row's
    /// context menu applies the curve's settings.
    /// </summary>
    public class GraphLegend : SpeechRowTableBase
    {
        public GraphLegend()
        {
            Grid.Columns.Add(new DataGridTemplateColumn
            {
                Header = "",
                IsReadOnly = true,
                CellTemplate = CreateSymbolTemplate()
            });
            AddTextColumn("Test", "MySpeechTestType");
            AddTextColumn("Ear", "Ear");
            AddTextColumn("Transducer", "Transducer");
            AddTextColumn("Aided", "Aided");
            AddTextColumn("Info", "Info", false);
        }

        protected override void FillContextMenu(ItemCollection items, SpeechRowEntry row)
        {
            items.Add(CreateMenuItem("Apply settings", row.IsMeasurement && MyViewModel.IsApplySettingsEnabled && MyViewModel.ApplySettingsOn,
                () => RaiseApplyMeasurementSettings(row)));
        }

        // The row's symbol (SpeechRowEntry.Symbol, a UIElement) shown as the cell's content.
        private static DataTemplate CreateSymbolTemplate()
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding("Symbol"));
            return new DataTemplate { VisualTree = presenter };
        }
    }
}
