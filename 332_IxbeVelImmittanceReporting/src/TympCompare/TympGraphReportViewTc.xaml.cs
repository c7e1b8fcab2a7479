/*
 * Code-behind for a WPF view whose layout comes from XAML, loaded by InitializeComponent in the
 * constructor.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Reporting.TympCompare
{
    [ExcludeFromCodeCoverage]
    public partial class TympGraphReportViewTc
    {
        public TympGraphReportViewTc()
        {
            InitializeComponent();
        }
    }
}
