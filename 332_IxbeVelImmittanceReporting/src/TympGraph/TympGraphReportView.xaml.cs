/*
 * Code-behind for the report view, whose constructor only loads the XAML-defined component tree.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Reporting.TympGraph
{
    [ExcludeFromCodeCoverage]
    public partial class TympGraphReportView
    {
        public TympGraphReportView()
        {
            InitializeComponent();
        }
    }
}
