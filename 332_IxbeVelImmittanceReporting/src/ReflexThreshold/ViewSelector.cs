/*
 * Chooses the data template for a deflection table view model: a Screening reflex type gets
 * ScreeningTableTemplate, and every other reflex type gets ThresholdTableTemplate. Null items,
 * items of other types, or containers that are not FrameworkElements fall through to the base
 * selector's choice.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
    public class ViewSelector : DataTemplateSelector
    {
        public DataTemplate ThresholdTableTemplate { get; set; }
        public DataTemplate ScreeningTableTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && container is FrameworkElement)
            {
                var deflectionTable = item as ReflexThresholdDeflectionTableVm;
                if (deflectionTable != null)
                {
                    if (deflectionTable.ReflexType != Interface.ReflexType.Screening)
                    {
                        return ThresholdTableTemplate;
                    }
                    return ScreeningTableTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
