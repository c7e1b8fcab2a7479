/*
 * Code-behind for the group element view; the constructor only loads the XAML-defined content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement
{
    [ExcludeFromCodeCoverage]
    public partial class GroupElementView : UserControl
    {
        public GroupElementView()
        {
            InitializeComponent();
        }
    }
}
