/*
 * Holds the screening graphs shown for probe tones, keeps the control collapsed until a graph is
 * present, and can reorder the graphs by probe tone frequency or clear the shapes on one side.
 * Visibility is recomputed in the collection-changed handler, so it follows every add, remove and
 * clear on the observed collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.UIElements
{
    public class ReflexScreeningProbeToneGraphVM : ViewModelBase
    {
        public ReflexScreeningProbeToneGraphVM()
        {
            Graphs = new ObservableCollection<ReflexScreeningGraphVM>();
            Graphs.CollectionChanged += Graphs_CollectionChanged;
            // Starts collapsed because the new collection is empty and no change event has fired
            // yet.
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The control stays collapsed while it has no graphs. The current collection is
        /// observed, including a collection assigned by SortGraphs.
        /// </summary>
        private void Graphs_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            Visibility = Graphs != null && Graphs.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public ObservableCollection<ReflexScreeningGraphVM> Graphs
        {
            get { return GetValue<ObservableCollection<ReflexScreeningGraphVM>>( "Graphs" ); }
            private set { SetValue( "Graphs", value ); }
        }

        public Visibility Visibility
        {
            get { return GetValue<Visibility>( "Visibility" ); }
            private set { SetValue( "Visibility", value ); }
        }


        #region Methods
        public void ClearGraphs()
        {
            Graphs.Clear();
        }

        public void AddToGraphs( ReflexScreeningGraphVM graph )
        {
            Graphs.Add( graph );
        }

        public void RemoveFromGraphs( ReflexScreeningGraphVM graph )
        {
            Graphs.Remove( graph );
        }

        public void SortGraphs()
        {
            if ( Graphs.Count == 0 )
                return;

            // OrderBy is stable and deferred, so graphs with equal frequency keep their order and
            // the query is enumerated again when the new collection is built.
            var sorted = Graphs.OrderBy( graphVm => graphVm.ProbeToneFrequency );

            using( var sortedEnum = sorted.GetEnumerator())
            {
                sortedEnum.MoveNext();

                bool elementChanged = false;
                // Walks the current collection and the sorted sequence in step; both have the same
                // count, so Current stays valid. For frequencies 1000, 226 the first pair differs
                // and the collection is replaced.
                foreach (var graph in Graphs)
                {
                    var graphFromSorted = sortedEnum.Current;
                    if ( graph.ProbeToneFrequency != graphFromSorted.ProbeToneFrequency )
                    {
                        elementChanged = true;
                        break;

                    }
                    sortedEnum.MoveNext();
                }
                if (elementChanged)
                {
                    // The handler moves to the new collection; replacing it raises no collection
                    // change and the count is unchanged, so Visibility stays as it was.
                    Graphs.CollectionChanged -= Graphs_CollectionChanged;
                    Graphs = new ObservableCollection<ReflexScreeningGraphVM>( sorted );
                    Graphs.CollectionChanged += Graphs_CollectionChanged;
                }
            }
        }

        #endregion

        #region Specific Implementation Details

        public void ClearSide(bool clearRightSide)
        {
            // Passing true clears the graphs whose IsRed is true, passing false clears the others.
            foreach (var graph in Graphs.Where( g => g.IsRed == clearRightSide ))
            {
                graph.ClearShapes();
            }
        }

        #endregion
    }
}
