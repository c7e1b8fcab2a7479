/*
 * Picks a data template for each item by walking up the visual tree to the nearest ItemsControl
 * and reading its attached ValueToCompare flag. True selects AdvancedTemplate and false selects
 * BasicTemplate. With no ItemsControl ancestor the base selector decides.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NorsaVel.GraphLibrary.WpfHelpers
{
    public class ScatterSerieTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BasicTemplate { get; set; }
        public DataTemplate AdvancedTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var itemsControl = FindParent<ItemsControl>(container);
            if (itemsControl != null)
            {
                // The unboxing cast requires the attached value to be a bool. A value of another
                // type throws InvalidCastException, and null throws NullReferenceException.
                var operatingScatterShowAll = (bool)itemsControl.GetValue(AttachedPropertyHelper.ValueToCompareProperty);
                if (operatingScatterShowAll)
                {
                    return AdvancedTemplate;
                }
                return BasicTemplate;
            }
            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// The search starts at the parent, so the child itself never matches. It recurses upward
        /// and returns null at the root of the visual tree.
        /// </summary>
        public T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null)
            {
                return null;
            }

            if (parentObject is T parent)
            {
                return parent;
            }

            return FindParent<T>(parentObject);
        }
    }
}
