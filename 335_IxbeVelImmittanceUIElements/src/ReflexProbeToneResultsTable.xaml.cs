using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// Shows the probe tone results in a tabular format.
    /// ReflexProbeToneResultsTableVM is the view model.
    /// ReflexResultTableVM ... with a outer collection per probe tone frequency
    /// ReflexResultVM ... with an internal collection per threshold
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ReflexProbeToneResultsTable : MeasureControl
    {
        /// <summary>
        /// View for ReflexProbeToneResultsTableVM; its items control binds to ProbeSignalResults,
        /// one entry per probe tone frequency.
        /// </summary>
        public ReflexProbeToneResultsTable()
        {
            InitializeComponent();
        }
    }
}
