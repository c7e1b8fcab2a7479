using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend
{
    /// <summary>
    /// Chooses between the six-row and three-row legend layouts from the view model bound to the
    /// panel around each item.
    /// </summary>
    public class LegendViewTemplateSelector : DataTemplateSelector
    {
        #region Constuctor

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendViewTemplateSelector"/> class.
        /// </summary>
        public LegendViewTemplateSelector()
            : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the six rows data template.
        /// </summary>
        /// <value>The six rows data template.</value>
		public DataTemplate SixRowsDataTemplate { get; set; }

        /// <summary>
        /// Gets or sets the three rows data template.
        /// </summary>
        /// <value>The three rows data template.</value>
		public DataTemplate ThreeRowsDataTemplate { get; set; }

        #endregion

        #region Methods
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // The item container sits directly inside the panel, so only the immediate parent
                // is inspected; any other parent gives the three-row template.
                var parent = VisualTreeHelper.GetParent(container);
                if (parent is UniformGrid)
                {
                    var control = parent as UniformGrid;
                    // Six rows only when the panel's DataContext is a FreeStyleLegendViewModel
                    // with F2BSetting false; a missing or different DataContext falls back to
                    // three rows.
                    if (control.DataContext != null && control.DataContext is FreeStyleLegendViewModel 
                        && !(control.DataContext as FreeStyleLegendViewModel).F2BSetting)
                    {
                        return SixRowsDataTemplate;
                    }
                }
                return ThreeRowsDataTemplate;
            }

            // A null item gets the default template selection.
            return base.SelectTemplate(item, container);
        }

        #endregion
    }
}
