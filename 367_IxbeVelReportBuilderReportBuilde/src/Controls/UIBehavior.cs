/*
 * Writes false straight into the source property behind a binding, finding that property by
 * reflection from the binding path.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Data;

    [ExcludeFromCodeCoverage]
    public static class UIBehavior
    {
        public static void UpdateBindingSource(DependencyObject element,
          DependencyProperty bindingProperty)
        {
            BindingExpression expression =
              BindingOperations.GetBindingExpression(element, bindingProperty);
            if (expression != null)
            {
                string bindingPath = expression.ParentBinding.Path.Path;
                // Only a plain property name works as the path. A dotted path finds no property,
                // so nothing is written.
                var sourceProperty = expression.DataItem.GetType().GetProperty(bindingPath);
                if (sourceProperty != null)
                {
                    sourceProperty.SetValue(expression.DataItem, false);
                }
            }
        }
    }
}
