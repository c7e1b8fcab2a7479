/*
 * Code-behind for the page number element's WPF view, which loads its XAML markup in the
 * constructor.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PageNumberElement
{
    [ExcludeFromCodeCoverage]
    public partial class PageNumberElementView : UserControl
    {
        public PageNumberElementView()
        {
            InitializeComponent();
        }
    }
}
