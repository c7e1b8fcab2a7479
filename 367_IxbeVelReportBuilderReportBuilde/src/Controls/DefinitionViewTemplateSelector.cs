/*
 * Chooses the data template for each item: container elements get ContainerItemTemplate,
 * GroupCustomElement items get CustomElementTemplate, and anything else uses the default
 * selection.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using DomainModel.Command;
    using ElementDefinitions.GroupElement;
    using ViewModel;

    [ExcludeFromCodeCoverage]
    public class DefinitionViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ContainerItemTemplate { get; set; }
        public DataTemplate CustomElementTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (item != null && container is FrameworkElement)
            {
                // The container check runs first, so an item that is both a container and a
                // GroupCustomElement gets the container template.
                if (item is IContainerElement)
                {
                    return ContainerItemTemplate;
                }

                var element = item as GroupCustomElement;
                if (element != null)
                {
                    return CustomElementTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
