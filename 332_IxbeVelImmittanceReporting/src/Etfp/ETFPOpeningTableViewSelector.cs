/*
 * Selects the opening-table template from the table view model's type: the EtfpOpeningTable type
 * gets EtfpOpeningTableTemplate, and every other type gets the Otoflex template.
 */
using System.Windows;
using System.Windows.Controls;


namespace IxbeVel.Immittance.Reporting.Etfp
{
    public class EtfpOpeningTableViewSelector : DataTemplateSelector
    {
        public DataTemplate OtoflexEtfpOpeningTableTemplate { get; set; }
        public DataTemplate EtfpOpeningTableTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item, a container that is not a FrameworkElement, or an item that is not an
            // ETFPOpeningTableVM all fall back to the base selector.
            if (item == null || !(container is FrameworkElement))
                return base.SelectTemplate(item, container);

            var etfpOpeningTable = item as ETFPOpeningTableVM;

            if (etfpOpeningTable != null)
            {
                if (etfpOpeningTable.EtfpOpeningTableType != EtfpOpeningTableType.EtfpOpeningTable)
                {
                    return OtoflexEtfpOpeningTableTemplate;
                }

                return EtfpOpeningTableTemplate;
            }
            return base.SelectTemplate(item, container);
        }
    }
}
