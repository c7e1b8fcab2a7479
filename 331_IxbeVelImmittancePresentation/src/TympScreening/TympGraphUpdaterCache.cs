/*
 * Stores the arguments of the latest call to each of seven graph-update operations, each with its
 * own validity flag, so those calls can be replayed later onto a TympGraphUpdaterBase. Callers
 * fill in an operation's argument properties and set its flag. UpdateFromCache then calls only the
 * flagged operations, in a fixed order: norm-area visibility, norm-area data, unit, legend,
 * pressure scale, Y axis, curves. No code here clears the flags, so every later UpdateFromCache
 * call replays the same cached calls again.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    internal sealed class TympGraphUpdaterCache
    {
        #region UpdateShowNormArea

        /// <summary>
        /// When true, UpdateFromCache passes AllowShowNormArea, UseBaseLineCompensation and
        /// TympCurvePresentation to UpdateShowNormArea; when false, those three values are ignored.
        /// </summary>
        internal bool UpdateShowNormAreaDataIsValid { get; set; }
        
        internal bool? AllowShowNormArea { get; set; }
        internal bool UseBaseLineCompensation { get; set; }
        /// <summary>
        /// Separate from CurvePresentation and UpdateCurves_TympCurvePresentation, so each
        /// operation replays the presentation it last received even if they differ.
        /// </summary>
        internal TympCurvePresentation TympCurvePresentation { get; set; }

        #endregion

        #region SetNormArea

        internal bool SetNormAreaDataIsValid { get; set; }

        internal TympNormDataOverlay TnData { get; set; }

        #endregion

        #region SetTympUnit

        internal bool SetTympUnitDataIsValid { get; set; }

        internal AdmittanceUnit Unit { get; set; }

        #endregion

        #region UpdateLegend

        internal bool UpdateLegendDataIsValid { get; set; }

        internal BaselineCompensation BaselineCompensation { get; set; }
        /// <summary>
        /// Used only by UpdateLegend; kept apart from the TympCurvePresentation used for the norm
        /// area.
        /// </summary>
        internal TympCurvePresentation CurvePresentation { get; set; }
        internal Ear Ear { get; set; }
        internal bool UseBinauralView { get; set; }

        #endregion

        #region SetPressureScale

        internal bool SetPressureScaleDataIsValid { get; set; }

        internal bool UseDefaultPressureScale { get; set; }

        #endregion

        #region UpdateYAxis

        private bool _updateYAxisDataIsValid;
        internal bool UpdateYAxisDataIsValid
        {
            get { return _updateYAxisDataIsValid; }
            set { _updateYAxisDataIsValid = value; }
        }

        internal VerticalTympScale BaselinedScale { get; set; }

        internal VerticalTympScale NotBaselinedScale { get; set; }

        /// <summary>
        /// The prefix keeps this flag apart from UseBaseLineCompensation, which belongs to
        /// UpdateShowNormArea, because the two calls may have received different values.
        /// </summary>
        internal bool UpdateYAxis_UseBaseLineCompensation { get; set; }

        internal int ProbeToneFrequency { get; set; }
        internal bool UseAutoScaling { get; set; }

        #endregion

        #region UpdateCurves

        internal bool UpdateCurvesDataIsValid { get; set; }

        /// <summary>
        /// Can be any ITympReadModel that was passed in; nothing here checks it for null before it
        /// is replayed into UpdateCurves.
        /// </summary>
        internal ITympReadModel Tymp { get; set; }

        internal LeftRightBoth ViewSide { get; set; }

        internal TympCurvePresentation UpdateCurves_TympCurvePresentation { get; set; }
        internal BaselineCompensation UpdateCurves_BaselineCompensation { get; set; }
        internal BaselineReference UpdateCurves_BaselineReference { get; set; }

        #endregion

        /// <summary>
        /// Any operation whose flag is false is skipped. If all flags are false, the updater is not
        /// called at all.
        /// </summary>
        internal void UpdateFromCache(TympGraphUpdaterBase updater)
        {
            if (UpdateShowNormAreaDataIsValid)
            {
                updater.UpdateShowNormArea(AllowShowNormArea, UseBaseLineCompensation, TympCurvePresentation);
            }

            if (SetNormAreaDataIsValid)
            {
                updater.SetNormArea(TnData);
            }

            if (SetTympUnitDataIsValid)
            {
                updater.SetTympUnit(Unit);
            }

            if (UpdateLegendDataIsValid)
            {
                updater.UpdateLegend(BaselineCompensation, CurvePresentation, Ear, UseBinauralView);
            }

            if (SetPressureScaleDataIsValid)
            {
                updater.SetPressureScale(UseDefaultPressureScale);
            }

            if (UpdateYAxisDataIsValid)
            {
                updater.UpdateYAxis(BaselinedScale, NotBaselinedScale, UpdateYAxis_UseBaseLineCompensation, ProbeToneFrequency, UseAutoScaling);
            }

            // Curves are replayed last, after unit, pressure scale and Y axis have been applied by
            // the earlier calls.
            if (UpdateCurvesDataIsValid)
            {
                updater.UpdateCurves(Tymp, ViewSide, UpdateCurves_TympCurvePresentation, UpdateCurves_BaselineCompensation, UpdateCurves_BaselineReference);
            }
        }
    }
}
