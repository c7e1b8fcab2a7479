/*
 * Chooses the data template for a PediatricSymbolViewModel by its response type, looking the
 * template up by resource key from the ContentPresenter that hosts it.
 */
using System.Windows;
using System.Windows.Controls;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;

namespace IxbeVel.Audiometry.PediatricPresentation.Symbols
{
    public class TemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Keeps the last chosen template between calls. A null item, a non-symbol item or an
        /// unlisted response type returns this earlier choice, which is null before the first
        /// match.
        /// </summary>
        DataTemplate stringTemplate;        

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                var cont = container as ContentPresenter;
                if (cont == null)
                {
                    // Containers other than a ContentPresenter fall back to the base selection.
                    return base.SelectTemplate(item, container);
                }

                PediatricSymbolViewModel pediatricSymbolViewModel = item as PediatricSymbolViewModel;       
                if (pediatricSymbolViewModel != null)
                {
                    switch (pediatricSymbolViewModel.SymbolType)
                    {
                        case PediatricResponseType.Positive:
                            // FindResource searches upward from the presenter and throws if the
                            // key is missing; a resource that is not a DataTemplate yields null.
                            stringTemplate = cont.FindResource("PositiveResponseSymbol") as DataTemplate;
                            break;
                        case PediatricResponseType.Negative:
                            stringTemplate = cont.FindResource("NegativeResponseSymbol") as DataTemplate;
                            break;
                        case PediatricResponseType.Uncertain:
                            stringTemplate = cont.FindResource("UncertainResponseSymbol") as DataTemplate;
                            break;
                        default:
                            break;
                    }                    
                }
                return stringTemplate;
            }
            return stringTemplate;
        }
    }
}
