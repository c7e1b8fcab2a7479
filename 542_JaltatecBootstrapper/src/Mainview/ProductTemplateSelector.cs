/*
 * Chooses the data template for a package in the main view. Depending on OnlyShowProducts, it
 * shows either products or prerequisites and gives every other package a template looked up under
 * a separate key. Non-package items fall back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Selector class to set right data template in the main view.
    /// XAML should be declared as that <DataTemplate x:Key="ProductTemplateSelector">  ...  </DataTemplate>
    /// </summary>
    public class ProductTemplateSelector : DataTemplateSelector
    {
        public bool OnlyShowProducts { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            PackageVM package = item as PackageVM;
            FrameworkElement element = container as FrameworkElement;
            if (package == null || element == null)
            {
                return base.SelectTemplate(item, container);
            }




            string name = GetTemplateName(package);


            // The key is looked up from the container upward through the resource tree. A resource
            // under that key that is not a DataTemplate falls back to the base selector.
            DataTemplate dt = element.FindResource(name) as DataTemplate;
            if (dt == null)
            {
                return base.SelectTemplate(item, container);
            }

            return dt;
        }

        private string GetTemplateName(PackageVM package)
        {
            // When OnlyShowProducts is true, prerequisites get the empty key and products get the
            // product template. When it is false, products get the empty key and prerequisites get
            // the prerequisite template.
            if (package.IsPrerequisite == OnlyShowProducts)
            {
                return "NothingOriYkwyd";
            }
            if (package.IsPrerequisite == false)
            {
                return "ProductTemplateOriYkwyd";
            }
            return "PrereqTemplateOriYkwyd";
        }
    }
}
