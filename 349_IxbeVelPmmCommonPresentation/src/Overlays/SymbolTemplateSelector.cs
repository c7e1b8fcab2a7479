namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Selects the data template used to show tinnitus symbols.
    /// </summary>
    public class SymbolTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The table row dependent string ellipse type data template used
        /// to define the Tinnitus symbol content and its corresponding behavior and data bindings.
        /// </summary>
        private DataTemplate stringTemplate;

        /// <summary>
        /// The template is kept in a field, so a null item or a non-tinnitus item returns the last
        /// template found, or null if none has been found yet.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                var presenter = container as ContentPresenter;

                if (presenter == null)
                {
                    // Outside a ContentPresenter there is no resource lookup scope, so the default
                    // selection is used.
                    return base.SelectTemplate(item, container);
                }

                if (item is TinnitusSymbolProvider)
                {
                    // FindResource throws if the key cannot be found from the presenter's scope.
                    this.stringTemplate = presenter.FindResource("DynamicTextSymbolTemplate") as DataTemplate;
                }
            }

            return this.stringTemplate;
        }
    }
}
