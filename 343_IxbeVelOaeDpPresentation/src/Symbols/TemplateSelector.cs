/*
 * Chooses the DataTemplate for a symbol object shown in a ContentPresenter by testing the item's
 * runtime type and looking up a resource keyed by that type name plus DataTemplate. Null items,
 * and containers that are not ContentPresenters, go to the base selector, which returns null.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    public class TemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Kept between calls and overwritten for every non-null item in a ContentPresenter, so it
        /// only ever holds the latest lookup.
        /// </summary>
        private DataTemplate stringTemplate;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // FindResource is called on this presenter, so the search starts at its place in
                // the element tree and walks up to the application resources.
                var element = container as ContentPresenter;
                if (element == null)
                {
                    return base.SelectTemplate(item, container);
                }

                // Branches are tried top to bottom, so an item that passes more than one is test
                // takes the first. FindResource throws when a key is missing, so each key here
                // must be defined, and the as cast yields null if the resource is not a
                // DataTemplate.
                if (item is SymbolDpL1)
                {
                    stringTemplate = element.FindResource("SymbolDpL1DataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpL2)
                {
                    stringTemplate = element.FindResource("SymbolDpL2DataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpLeft)
                {
                    stringTemplate = element.FindResource("SymbolDpLeftDataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpRight)
                {
                    stringTemplate = element.FindResource("SymbolDpRightDataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpNo1)
                {
                    stringTemplate = element.FindResource("SymbolDpNo1DataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpNo2)
                {
                    stringTemplate = element.FindResource("SymbolDpNo2DataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpNo3)
                {
                    stringTemplate = element.FindResource("SymbolDpNo3DataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpNo4)
                {
                    stringTemplate = element.FindResource("SymbolDpNo4DataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpNo5)
                {
                    stringTemplate = element.FindResource("SymbolDpNo5DataTemplate") as DataTemplate;
                }
                else if (item is SymbolDpNo6)
                {
                    stringTemplate = element.FindResource("SymbolDpNo6DataTemplate") as DataTemplate;
                }
                else if (item is SymbolNoisy)
                {
                    stringTemplate = element.FindResource("SymbolNoisyDataTemplate") as DataTemplate;
                }
                else if (item is SymbolAccepted)
                {
                    stringTemplate = element.FindResource("SymbolAcceptedDataTemplate") as DataTemplate;
                }
                else if (item is SymbolRejected)
                {
                    stringTemplate = element.FindResource("SymbolRejectedDataTemplate") as DataTemplate;
                }
                else if (item is SymbolResultUnknown)
                {
                    stringTemplate = element.FindResource("SymbolResultUnknownDataTemplate") as DataTemplate;
                }
                else
                {
                    stringTemplate = null;
                }

                // Unmatched types return null.
                return stringTemplate;
            }
            // Reached only for null items.
            return base.SelectTemplate(item, container);
        }
    }
}
