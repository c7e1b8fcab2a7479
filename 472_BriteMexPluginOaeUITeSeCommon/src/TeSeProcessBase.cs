/*
 * Common process for TeSe screens. It keeps, per ear, a dictionary of the latest live curve for
 * each curve id. It listens to the business logic's live TeSe data event and forwards accepted
 * data to the view, throttled to one update per 20 ms. The point navigation, index mapping and
 * norm-area overrides are stubs that return -1, do nothing or return an empty array. It also opens
 * a measurement-settings dialog for a legend line.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// Base class for TeOae and TeSoae processes
    /// </summary>
    public abstract class TeSeProcessBase<TView, TMonauralView, TGraph> : ProcessBase<TView, TeSeOaeData> where TView : TeSeViewBase<TMonauralView, TGraph>, IView<TeSeOaeData> where TMonauralView : TeSeViewMonauralBase<TGraph>
    {
        public TeSeProcessBase()
            : base()
        {
            // One dictionary per ear, with initial capacity 6, is created up front because the
            // live handler indexes currentCurves by ear directly.
            foreach (Ear ear in EarHelper.EarValues)
            {
                currentCurves.Add(ear, new Dictionary<int, TeSeOaeData>(6));
            }
        }

        #region Properties
        private NormativeData normData = new NormativeData();
        public NormativeData NormData
        {
            get { return normData; }
            set { normData = value; }
        }
        #endregion

        #region Methods

        #region Live data events
        protected override void AddLogicEventListeners(IBusinessLogic logic)
        {
            // Paired with RemoveLogicEventListeners. Removing with a new delegate works because
            // delegate equality compares the target and the method.
            logic.LiveTeSeDataChanged += new EventHandler<EventArgs<TeSeOaeData, OaeDataType>>(logic_LiveTeSeDataChanged);

            base.AddLogicEventListeners(logic);
        }

        /// <summary>
        /// Tick count of the last live update that was passed to the view.
        /// </summary>
        long lastUpdate;
        /// <summary>
        /// 20 ms expressed in ticks, which is 200000.
        /// </summary>
        readonly long minimumIdleTime = TimeSpan.FromMilliseconds(20).Ticks;

        void logic_LiveTeSeDataChanged(object sender, EventArgs<TeSeOaeData, OaeDataType> e)
        {
            // The handler leaves early for another data type, an inactive process, an update
            // already in progress, or no selected curve (-1).
            if (e.Value1 != DataType)
                return;

            if (Active == false)
            {
                return;
            }

            OdsTrace.Instance.WriteVerbose("logic_LiveTeSeDataChanged ");

            if (InsideLiveUpdate)
                return;

            if (SelectedCurveIdForOngoingMeasurement == -1)
            {
                return;
            }

            // If the last update was at tick T, an event at T+150000 (15 ms later) is dropped and
            // one at T+200000 is accepted. Dropped data is not replayed; the next accepted event
            // replaces it.
            var currentTicks = DateTime.Now.Ticks;
            if (currentTicks < lastUpdate + minimumIdleTime)
            {
                OdsTrace.Instance.WriteInfo("Updates skipped (minimumIdleTime)");
                return;
            }
            lastUpdate = currentTicks;

            // The flag is cleared in finally, so an exception from the view does not block all
            // later updates.
            InsideLiveUpdate = true;
            try
            {
                TeSeOaeData data = e.Value;

                // If we get data, the curve my be hidden (by the user or by the app)
                // Always make the curve visible.
                if (!CurveVisibility[SelectedEarForOngoingMeasurement][SelectedCurveIdForOngoingMeasurement])
                    SetVisibilityOption(SelectedEarForOngoingMeasurement, SelectedCurveIdForOngoingMeasurement, value: true);

                // For a TEOAE click measurement, the meatal response is sent only while no curve
                // is stored for this ear and id, that is, on the first live data. This check must
                // run before the assignment below, which makes it false afterwards. The &&
                // short-circuit ensures the TeMeasurementSetup cast happens only for TEOAE data.
                if (e.Value1 == OaeDataType.TEOAE
                    && ((TeMeasurementSetup)e.Value.MeasurementSetup).StimulusType == StimulusType.Click
                    && currentCurves[SelectedEarForOngoingMeasurement][SelectedCurveIdForOngoingMeasurement] == null)
                {
                    View.UpdateMeatalResponse(SelectedEarForOngoingMeasurement, data.MeatalResponse, SelectedCurveIdForOngoingMeasurement, false);
                }

                currentCurves[SelectedEarForOngoingMeasurement][SelectedCurveIdForOngoingMeasurement] = data;

                View.UpdateLiveTeSeCurves(SelectedEarForOngoingMeasurement, data, SelectedCurveIdForOngoingMeasurement, -1);
            }
            finally
            {
                InsideLiveUpdate = false;
            }
        }

        protected override void RemoveLogicEventListeners(IBusinessLogic logic)
        {
            logic.LiveTeSeDataChanged -= new EventHandler<EventArgs<TeSeOaeData, OaeDataType>>(logic_LiveTeSeDataChanged);

            base.RemoveLogicEventListeners(logic);
        }

        #endregion
        #region Data point handling

        /// <summary>
        /// These point-mapping hooks always return -1, and the selection hooks below do nothing, so
        /// this process provides no point selection.
        /// </summary>
        protected override int GetTransformedPointIndex(TeSeOaeData sourceTeSeOaeData, int sourceIndex, TeSeOaeData targetTeSeOaeData)
        {
            return -1;
        }

        protected override int GetValidPointInCurve(TeSeOaeData teSeOaeData, int pointIndex, bool reverse)
        {
            return -1;
        }

        protected override int GetNearestPointIndex(TeSeOaeData targetTeSeOaeData, double sourceFrequency, bool reverse)
        {
            return -1;
        }

        protected override int FindCorrespondingPointIndex(TeSeOaeData sourceTeSeOaeData, int pointIndex, TeSeOaeData targetTeSeOaeData)
        {
            return -1;
        }

        protected override void SelectNextPoint(bool reverse)
        {
        }

        protected override void UpdateSelectedPointXValue(PointId pointId)
        {
        }
        #endregion
        #region Norm area
        /// <summary>
        /// No norm area is drawn; L1 and L2 are ignored.
        /// </summary>
        protected override Point[] GetNormArea(Ear ear, Dictionary<int, TeSeOaeData> teSeOaeData, double L1 = double.NaN, double L2 = double.NaN)
        {
            return new Point[] { };
        }
        #endregion
        #region Dialog handling
        /// <summary>
        /// Does nothing unless the data context is a TeSeLegendLineProperties. The dialog gets the
        /// legend's ear color, curve id and legend color, and a header made of the resource string
        /// plus the curve id. It is centered on its owner and shown with View as the argument.
        /// </summary>
        public void LaunchMeasurementSettingsDialog(object dataContext, Point screenPosition)
        {
            var teSeLegendLineProperties = dataContext as TeSeLegendLineProperties;
            if (teSeLegendLineProperties == null)
                return;

            var dlgMeasurementSettings = new TeMeasurementSettings(
                teSeLegendLineProperties.EarColor,
                teSeLegendLineProperties.ShowCurveId,
                String.Format(StringResources.strMeasurementSettingsHeader + " " + teSeLegendLineProperties.ShowCurveId),
                screenPosition,
                teSeLegendLineProperties.LegendColor
                )
            { DataContext = dataContext, WindowStartupLocation = WindowStartupLocation.CenterOwner };

            try
            {
                dlgMeasurementSettings.JalvetroShowDialogNonTopMost(View);
            }
            finally
            {
                dlgMeasurementSettings = null;
            }
        }
        #endregion
        #endregion
    }
}
