/*
 * Chooses how a symbol is drawn by mapping an XamlSymbolViewModel's SymbolType to a named
 * DataTemplate, which is looked up through the ContentPresenter's resources. Pitch and loudness
 * matching share the dynamic text template, and hearing uses the threshold template. Containers
 * that are not ContentPresenters get the base selector's result.
 */
using System.Windows;
using System.Windows.Controls;
using IxbeVel.Audiometry.TinnitusPresentation.Interface;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.TinnitusPresentation.TinnitusSymbols
{
    [ExcludeFromCodeCoverage]
    public class SymbolTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Kept between calls: a null item, an item that is not an XamlSymbolViewModel, or an
        /// unmatched SymbolType returns the template found last, or null before any match.
        /// </summary>
        private DataTemplate stringTemplate;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                var containerElement = container as ContentPresenter;

                if (containerElement == null)
                {
                    return base.SelectTemplate(item, container);
                }

                var symbolViewModel = item as XamlSymbolViewModel;
                if (symbolViewModel != null)
                {
                    switch (symbolViewModel.SymbolType)
                    {
                        case TinnitusSymbolType.PitchMatching:
                        case TinnitusSymbolType.LoudnessMatching:
                            {
                                // FindResource searches up the element tree and throws if the key
                                // is not found; the "as" cast yields null when the resource is not
                                // a DataTemplate.
                                stringTemplate = containerElement.FindResource("DynamicTextSymbolTemplate") as DataTemplate;
                                break;
                            }
                        case TinnitusSymbolType.Hearing:
                            {
                                stringTemplate = containerElement.FindResource("ThreshHoldSymbolTemplate") as DataTemplate;
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
            return stringTemplate;
        }
    }
}
