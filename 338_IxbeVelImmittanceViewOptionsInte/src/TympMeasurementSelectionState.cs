using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface
{
    // This struct is a simple read model for saving of selection state for Tymp curves in the Settings.
    public struct TympMeasurementSelectionState
    {
        /// <summary>
        /// Builds a state that selects the given curve on the given ear, with no toggle check.
        /// </summary>
        public static TympMeasurementSelectionState GetFrom(Int32 curveNumberToSelect, Ear ear)
        {
            return new TympMeasurementSelectionState(curveNumberToSelect, ear);
        }

        /// <summary>
        /// Toggles selection: picking the already selected curve clears it, e.g. old 3 and new 3
        /// gives an empty state, old 3 and new 5 selects 5.
        /// </summary>
        public static TympMeasurementSelectionState GetNewState(Int32 curveNumberToUpdate, Ear ear, TympMeasurementSelectionState oldState)
        {
            // A null old selection never equals a curve number, so the first pick always selects.
            if (curveNumberToUpdate == oldState.GetSelectedCurveNumber())
            {
                return GetEmptyState();
            }
            return new TympMeasurementSelectionState(curveNumberToUpdate, ear);
        }

        public static TympMeasurementSelectionState GetEmptyState()
        {
            // The ear here is only a placeholder, so readers must check the curve number for null
            // before trusting the ear.
            return new TympMeasurementSelectionState(null, Ear.Right); //Note that we don't store the ear for an empty state.
        }

        /// <summary>
        /// Private so every state comes from the factories, which keep the rule that an empty state
        /// has a null curve number.
        /// </summary>
        private TympMeasurementSelectionState(Int32? selectedCurveNumber, Ear selectedEar) : this()
        {
            _selectedCurveNumber = selectedCurveNumber;
            _selectedEar = selectedEar;
        }

        public Int32? GetSelectedCurveNumber()
        {
            return _selectedCurveNumber;
        }

        public Ear GetSelectedEar()
        {
            return _selectedEar;
        }

        private readonly Int32? _selectedCurveNumber;
        private readonly Ear _selectedEar;
    }
}
