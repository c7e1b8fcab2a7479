using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// ReflexProbeToneResultsTableVM is a collection containing of ReflexResultTableVM:s.  The collection is driven by
    /// probe tone frequency elements.  Each element in the collection represents a probe tone frequency as described below.
    /// 
    /// ReflexResultTableVM is a collection of ReflexResultVM:s.  The collection is driven by threshold elements.
    /// Each element in the collection represents a threshold for a given probe tone frequency as described below.
    /// 
    /// ReflexResultVM element has IpsiThreshold and ContraThreshold.  Each threshold is of UIThreshold type.
    /// Hence each element in the collection - ReflexResultVM - represents a row in the Probe Signal Result table.
    /// </summary>
    public class ReflexProbeToneResultsTableVM : ViewModelBase
    {
        #region Constructors
        public ReflexProbeToneResultsTableVM(string debugString="No debug string")
        {
            ProbeSignalResults = new ObservableCollection<ReflexResultTableVM>();
            // Kept only so the instance can be told apart while debugging.
            DebugString = debugString; // don't delete
        }
        #endregion

        #region Properties

        public ObservableCollection<ReflexResultTableVM> ProbeSignalResults
        {
            get { return GetValue<ObservableCollection<ReflexResultTableVM>>( "ProbeSignalResults" ); }
            private set { SetValue( "ProbeSignalResults", value ); }
        }
        #endregion

        #region Methods
        public void AddToProbeSignalResults(ReflexResultTableVM probeSignalResult)
        {
            ProbeSignalResults.Add( probeSignalResult );
        }

        public void RemoveFromProbeSignalResults( ReflexResultTableVM probeSignalResult )
        {
            ProbeSignalResults.Remove(probeSignalResult);
        }

        public int CountProbeSignalResults()
        {
            return ProbeSignalResults.Count();
        }

        /// <summary>
        /// Sorts the results by ProbeToneFrequency
        /// </summary>
        public void SortResults()
        {
            // Zero or one entry is already in order, so the collection is not replaced.
            if (ProbeSignalResults.Count < 2)
                return;

            // OrderBy is stable, so tables with equal frequencies keep their relative order.
            var sorted = ProbeSignalResults.OrderBy( resultTableVm => resultTableVm.ProbeToneFrequency );
            // A new collection is assigned rather than reordered in place, so bindings see a
            // property change and any handler on the old collection is no longer reached.
            ProbeSignalResults = new ObservableCollection<ReflexResultTableVM>( sorted );
        }

        public string DebugString { get; private set; } // Provides a hook point during debugging
        #endregion
    }
}
