using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// ReflexResultTableVM is a collection of ReflexResultVM:s.  The collection is driven by threshold elements.
    /// Each element in the collection represents a threshold for a given probe tone frequency as described below.
    /// 
    /// ReflexResultVM element has IpsiThreshold and ContraThreshold.  Each threshold is of UIThreshold type.
    /// Hence each element in the collection - ReflexResultVM - represents a row in the Probe Signal Result table.
    /// </summary>
    [DebuggerDisplay("Probe tone = {ProbeToneFrequency}, IsRed = {IsRed}")]
    public class ReflexResultTableVM : ViewModelBase
    {
        public ReflexResultTableVM()
        {
            Results = new ObservableCollection<ReflexResultVM>();
            SelectReflexIpsiCommand = new DelegateCommand<ReflexResultVM>( SelectReflexIpsi );
            SelectReflexContraCommand = new DelegateCommand<ReflexResultVM>( SelectReflexContra );
        }

        #region Properties
        /// <summary>
        /// A collection of ReflexResultVM:s that are the rows in the Probe Signal Result table.
        /// </summary>
        public ObservableCollection<ReflexResultVM> Results
        {
            get { return GetValue<ObservableCollection<ReflexResultVM>>( "Results" ); }
            private set { SetValue( "Results", value ); }
        }
        #endregion

        #region Methods
        public void AddToResults( ReflexResultVM result )
        {
            Results.Add( result );
        }

        /// <summary>
        /// Ensures that there is at least possible left and right rows in the table.
        /// They can both either be live or stored.
        /// </summary>
        /// <param name="hasBeenUpdated">Indicates if the result is live (false) or stored (true).</param>
        public void PossiblyExtendResults(int minimumCount, bool hasBeenUpdated = true)
        {
            // Only adds rows and never removes them; a count already at or above minimumCount
            // leaves the table unchanged.
            while (ResultCount < minimumCount)
            {
                var result = new ReflexResultVM();
                // Both sides, ipsi (true) and contra (false), get the same updated state.
                result.SetHasBeenUpdated( true, hasBeenUpdated );
                result.SetHasBeenUpdated( false, hasBeenUpdated );
                AddToResults( result );
            }
        }

        private void RemoveFromResults( int index )
        {
            Results.RemoveAt( index );
        }

        public void ClearResults()
        {
            Results.Clear();
        }

        public void RemoveLastResult()
        {
            // Throws on an empty table, since the index would be -1.
            RemoveFromResults( Results.Count - 1 );
        }

        public int ResultCount
        {
            get { return Results.Count; } // the number of measurement columns within one probe tone frequency
        }

        public ReflexResultVM GetResult(int index)
        {
            return Results[index];
        }
        #endregion

        #region IsRed

        public int ProbeToneFrequency
        {
            get { return GetValue<int>( "ProbeToneFrequency" ); }
            set { SetValue( "ProbeToneFrequency", value ); }
        }

        /// <summary>
        /// Indicates whether the row correspoinds to RightSide (isRed=true) or LeftSide (isRed=false).
        /// This is driven from controller to indicate colouring of graphics and indicates which side is stimulating.
        /// </summary>
        public bool IsRed
        {
            get { return GetValue<bool>( "IsRed" ); }
            set { SetValue( "IsRed", value ); }
        }
        #endregion

        #region MouseDown Handlers

        /// <summary>
        /// Assigned as mouse down handlers by the user of this view model.  Used for selection purpose.
        /// </summary>
        public ICommand SelectReflexIpsiCommand
        {
            get { return GetValue<ICommand>( "SelectReflexIpsiCommand" ); }
            set { SetValue( "SelectReflexIpsiCommand", value ); }
        }

        /// <summary>
        /// Assigned as mouse down handlers by the user of this view model.  Used for selection purpose.
        /// </summary>
        public ICommand SelectReflexContraCommand
        {
            get { return GetValue<ICommand>( "SelectReflexContraCommand" ); }
            set { SetValue( "SelectReflexContraCommand", value ); }
        }

        /// <summary>
        ///  Clears the selection state for all rows.
        /// </summary>
        public void ClearSelectedResults()
        {
            // The rows are copied with ToArray before they change, so setting the flags does not
            // disturb the query being enumerated.
            Array.ForEach(
                Results.Where( result => result.IsIpsiSelected || result.IsContraSelected ).ToArray(),
                result => result.IsIpsiSelected = result.IsContraSelected = false );

            SelectedResult = null;
        }

        /// <summary>
        /// Assigned upon selection by the user.  Typically accessed by the user when a measurement is ongoing / when discarding screening -> clinical mode
        /// </summary>
        public ReflexResultVM SelectedResult
        {
            get { return GetValue<ReflexResultVM>( "SelectedResult" ); }
            set { SetValue( "SelectedResult", value ); }
        }

        /// <summary>
        /// PreviewMouseDown
        /// </summary>
        public void SelectReflexIpsi(ReflexResultVM result)
        {
            // Selection is exclusive: clearing first leaves at most one row with one side selected
            // across the table.
            ClearSelectedResults();
            result.IsIpsiSelected = true;
            SelectedResult = result;
        }

        /// <summary>
        /// PreviewMouseDown
        /// </summary>
        public void SelectReflexContra(ReflexResultVM result)
        {
            ClearSelectedResults();
            result.IsContraSelected = true;
            SelectedResult = result;
        }

        /// <summary>
        /// Indicates if selection has been made.
        /// </summary>
        public bool IsResultSelected
        {
            get { return SelectedResult != null; }
        }
        #endregion

        #region HasResults
        /// <summary>
        /// Indicates whether there is results in the controller to select and present
        /// </summary>
        public bool HasResults
        {
            get { return Results.Any(); }
        }
        #endregion

        #region Utility
        public void SelectFirstResult()
        {
            // Preference order: the first measured ipsi row, then the first measured contra row,
            // then the first row as ipsi. An empty table selects nothing and keeps any earlier
            // selection.
            ReflexResultVM result = Results.FirstOrDefault( r => r.IsIpsiMeasured );

            if (result != null)
            {
                SelectReflexIpsi( result );
                return;
            }

            result = Results.FirstOrDefault( r => r.IsContraMeasured );

            if (result != null)
            {
                SelectReflexContra( result );
                return;
            }

            result = Results.FirstOrDefault();

            if (result != null)
            {
                SelectReflexIpsi( result );
            }
        }

        public void SetHasBeenUpdated( bool value )
        {
            foreach (var result in Results)
            {
                result.SetHasBeenUpdated( true, value);
                result.SetHasBeenUpdated( false, value);
            }
        }
        #endregion
    }
}
