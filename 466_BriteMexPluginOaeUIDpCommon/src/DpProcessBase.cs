namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    using NorsaVel.BinarySerializer;
    using BriteMex.Diagnostics;
    using BriteMex.LowLevelUtility;
    using BriteMex.Plugin.Oae.Logic.BusinessLogic;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.WpfGraph;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Binaural distortion product Presenter
    /// </summary>
    public abstract class DpProcessBase<TView, TMonauralView, TGraph> : ProcessBase<TView, DpCurve>
        where TView : DpViewBase<TMonauralView, TGraph>, IView<DpCurve>
        where TMonauralView : DpViewMonauralBase<TGraph>
        where TGraph : DpGraphBase
    {
        private bool liveCurvePresent;

        /// <summary>
        /// Gets or sets a value indicating whether the presenter is active or not.
        /// That is, IL can access the GUI properties.
        /// </summary>
        public override bool Active
        {
            get
            {
                return base.Active;
            }

            set
            {
                base.Active = value;
                // Switching Active re-syncs the ongoing measurement's curve with the view. This
                // covers live events dropped while the presenter was inactive: the stored curve is
                // redrawn, or the slot is cleared if there is none.
                if (liveCurvePresent)
                {
                    if (GetCurve(SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement) != null)
                    {
                        View.UpdateViewOneCurve(SelectedEarForOngoingMeasurement, GetCurve(SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement), SelectedCurveIdForOngoingMeasurement, -1);
                    }
                    else
                    {
                        View.ClearCurve(SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement, true);
                    }
                }
            }
        }

        public DpProcessBase()
            : base()
        {
            foreach (Ear ear in EarHelper.EarValues)
            {
                // One curve dictionary per ear, keyed by curve id. The capacity of 6 only presizes
                // the dictionary and does not limit how many curves it holds.
                currentCurves.Add(ear, new Dictionary<int, DpCurve>(6));
            }
        }

        /// <summary>
        /// Adds this object to business logic event listeners.
        /// </summary>
        protected override void AddLogicEventListeners(IBusinessLogic logic)
        {
            logic.LiveDpCurveChanged += new System.EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>>(Logic_LiveDpGramChanged);
            base.AddLogicEventListeners(logic);
        }

        /// <summary>
        /// Removes this object from business logic event listeners.
        /// </summary>
        protected override void RemoveLogicEventListeners(IBusinessLogic logic)
        {
            logic.LiveDpCurveChanged -= new System.EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>>(Logic_LiveDpGramChanged);
            base.RemoveLogicEventListeners(logic);
        }

        protected override void HandleEndMeasurement()
        {
            liveCurvePresent = false;
        }

        /// <summary>
        /// Handles the LiveDpGramChanged event of logic.
        /// </summary>
        private void Logic_LiveDpGramChanged(object sender, EventArgs<DpCurve, FrequencySpectrum, int> e)
        {
            if (!this.Active)
            {
                return;
            }

            OdsTrace.Instance.WriteVerbose(string.Format("Logic_LiveDpGramChanged - pointIndex: {0}", e.Value2.ToString()));

            // Re-entrancy guard: while one live point is being applied, a nested notification is
            // dropped rather than updating the view halfway through.
            if (InsideLiveUpdate)
            {
                return;
            }

            // Not measuring
            if (SelectedCurveIdForOngoingMeasurement == -1)
            {
                return;
            }

            // The finally block always resets the flag, so an exception while applying a point
            // cannot block every later live update.
            InsideLiveUpdate = true;
            try
            {
                DpCurve liveCurve = e.Value;
                int pointIndex = e.Value2;
                // The point's spectrum arrives as its own event argument and is attached to the
                // live curve before the curve is stored or drawn.
                liveCurve.DpPoints[pointIndex].FrequencySpectrum = e.Value1;

                // If the curve is not visible, make it visible (when a dp point is live, the curve obviously needs to be visible.)
                if (!CurveVisibility[SelectedEarForOngoingMeasurement][SelectedCurveIdForOngoingMeasurement])
                {
                    SetVisibilityOption(SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement, true);
                }

                // Update the stored curve.
                if (currentCurves[SelectedEarForOngoingMeasurement][SelectedCurveIdForOngoingMeasurement] == null)
                {
                    // The first live point stores the whole incoming curve. After that only the
                    // point at pointIndex is copied into the stored curve, so earlier points stay
                    // as stored.
                    currentCurves[SelectedEarForOngoingMeasurement][SelectedCurveIdForOngoingMeasurement] = liveCurve;
                }
                else
                {
                    currentCurves[SelectedEarForOngoingMeasurement][SelectedCurveIdForOngoingMeasurement].DpPoints[pointIndex] = liveCurve.DpPoints[pointIndex];
                }

                // Update selected point
                SelectedPointIndex[SelectedEarForOngoingMeasurement] = pointIndex;

                // Update the existing curve graphically.
                View.UpdateLiveDpCurve(SelectedEarForOngoingMeasurement, currentCurves[SelectedEarForOngoingMeasurement][SelectedCurveIdForOngoingMeasurement], SelectedCurveIdForOngoingMeasurement, pointIndex);

                // Marks that a live curve exists, so Active can restore it later.
                // HandleEndMeasurement clears this flag.
                liveCurvePresent = true;

                UpdateSelectedPointXValue(new PointId(SelectedCurveIdForOngoingMeasurement, pointIndex, SelectedEarForOngoingMeasurement));
            }
            finally { InsideLiveUpdate = false; }
        }

        public override void PrepareForStartMeasurement(Ear ear, int curveId, bool remeasure = false)
        {
            // When the measurement starts, disable spectrum graph zooming
            View.SetSpectrumGraphZoomable(ear, false);
            // Zooming is locked before the base class starts the measurement.
            // Logic_MeasurementEnded unlocks it again for the same ear.
            base.PrepareForStartMeasurement(ear, curveId, remeasure);
        }

        protected override void Logic_MeasurementEnded(object sender, EventArgs<MeasurementStatus, OaeDataType> e)
        {
            // Zooming is re-enabled after the base handler runs, using
            // SelectedEarForOngoingMeasurement as it stands at that point.
            base.Logic_MeasurementEnded(sender, e);

            // When the measurement ends, enable spectrum graph zooming
            View.SetSpectrumGraphZoomable(SelectedEarForOngoingMeasurement, true);
        }

        /// <summary>
        /// Gets the next point.
        /// </summary>
        protected int NextPoint(bool reverse, DpCurve dpCurve, int nextPoint)
        {
            if (dpCurve != null)
            {
                // Steps one point forward, or one back when reverse is set, wrapping at both ends.
                // With 4 points, stepping back from 0 gives 3 and stepping forward from 3 gives 0.
                nextPoint += reverse ? -1 : 1;
                if (nextPoint >= dpCurve.DpPoints.Count)
                {
                    nextPoint = 0;
                }
                else if (nextPoint < 0)
                {
                    nextPoint = dpCurve.DpPoints.Count - 1;
                }

                return nextPoint;
            }

            // A null curve gives -1, the same "no point" value GetValidPointInCurve returns.
            return -1;
        }

        /// <summary>
        /// Gets a DP point with valid level values (>0 dB SPL).
        /// </summary>
        /// <returns>new valid point index, or -1 when no point is valid</returns>
        protected override int GetValidPointInCurve(DpCurve dpCurve, int pointIndex, bool reverse)
        {
            if (dpCurve == null || dpCurve.DpPoints.Count == 0)
            {
                return -1;
            }

            // Maybe correct point if out of range.
            if (dpCurve.DpPoints.Count > 0)
        {
                // An index outside the curve falls back to point 0, and so does any index on a
                // one-point curve. The pointIndex == -1 test is already covered by pointIndex < 0.
                if (pointIndex >= dpCurve.DpPoints.Count
                    || pointIndex < 0
                    || pointIndex == -1
                    || dpCurve.DpPoints.Count == 1)
                {
                    // Can't remeasure last, if only one XValue
                    pointIndex = 0;
                }
            }

            // Does the selected point have valid level values?
            if (dpCurve.DpPoints[pointIndex].F1Level > 0 && dpCurve.DpPoints[pointIndex].F2Level > 0)
            {
                return pointIndex;
            }

            // On a one-point curve whose only point is invalid there is nothing else to search, so
            // the result is -1.
            if (dpCurve.DpPoints.Count > 1)
            {
                // Otherwise find first point with valid level values
                int checkIndex = pointIndex;
                // Walks the curve circularly from the start point, wrapping at either end, until a
                // point with both levels above zero turns up or the walk returns to the start.
                do
                {
                    if (reverse)
                    {
                        checkIndex--;
                        if (checkIndex < 0)
                        {
                            checkIndex = dpCurve.DpPoints.Count - 1;
                        }
                    }
                    else
                    {
                        checkIndex++;
                        if (checkIndex > dpCurve.DpPoints.Count - 1)
                        {
                            checkIndex = 0;
                        }
                    }

                    if (dpCurve.DpPoints[checkIndex].F1Level > 0 && dpCurve.DpPoints[checkIndex].F2Level > 0)
                    {
                        return checkIndex;
                    }
                }
                while (pointIndex < dpCurve.DpPoints.Count && pointIndex >= 0 && checkIndex != pointIndex);
            }
            return -1;
        }

        /// <summary>
        /// Creates and shows the DP HL measurement settings window
        /// </summary>
        public void LaunchMeasurementSettingsDialog(object dataContext, Point screenPosition)
        {
            // Abort if validation of the data context fails
            DpLegendLineProperties legendLineProperties = dataContext as DpLegendLineProperties;
            if (legendLineProperties == null)
            {
                return;
            }

            // Window dialog.
            DpMeasurementSettings win = new DpMeasurementSettings(
                legendLineProperties.EarColor,
                legendLineProperties.ShowCurveId,
                String.Format(StringResources.strMeasurementSettingsHeader + " " + legendLineProperties.ShowCurveId.ToString()),
                screenPosition,
                legendLineProperties.LegendColor);
            // The dialog binds directly to the legend line properties, so edits made in the dialog
            // apply to that object.
            win.DataContext = dataContext;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            try
            {
                // The call blocks until the dialog closes, with the view as owner, which is what
                // CenterOwner positions against.
                win.JalvetroShowDialogNonTopMost(View);
            }
            finally
            {
                win = null;
            }
        }
    }
}
