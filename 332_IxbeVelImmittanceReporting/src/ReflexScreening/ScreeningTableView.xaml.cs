using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Reporting.ReflexScreening
{
    /// <summary>
    /// Interaction logic for ScreeningTableView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ScreeningTableView : MeasureControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="T:IxbeVel.Immittance.Reporting.ReflexScreening.ScreeningTableView" /> class.
        /// </summary>
        public ScreeningTableView()
        {
            // Builds the named grids declared in the XAML; InnerGrid and DecayGrid are null until
            // this call has run.
            InitializeComponent();
        }
    }
}
