/*
 * Stores manual loudness scaling scores for one ear. Each Store call reads the audiometer's
 * current measurement settings and converts the score to a number. It then fetches an action from
 * LoudnessScalingValueHandler for the measurement id and signal output, updates it with the
 * current tone frequency and intensity, and stores it. The action's id is remembered so that later
 * stores made without a tab id go to the same measurement.
 */
using System;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Wraps handling of the manual loudness scaling test for one ear.
    /// </summary>
    internal class LsManualTestHandler
    {
        #region Fields ***********************************************************

        /// <summary>
        /// Id of the last stored action. It is null until the first Store and serves as the
        /// fallback when no tab id is available.
        /// </summary>
        private DateTime? measurementId;

        #endregion

        #region Constructors *****************************************************

        internal LsManualTestHandler(RightLeft side)
        {
            this.MeasurementSide = side;
        }

        #endregion

        #region Properties *******************************************************

        internal readonly RightLeft MeasurementSide;

        #endregion

        #region Methods **********************************************************

        internal void Store(
            LoudnessScalingScore score,
            LsTabItem currentTab)
        {
            var id = this.GetMeasurementId(currentTab);
            this.Store(score, id);
        }

        private DateTime? GetMeasurementId(LsTabItem currentTab)
        {
            if (currentTab is null)
            {
                return this.measurementId;
            }

            var isLeft = this.IsLeft();
            var measId = currentTab.GetActionId(isLeft);
            // The tab's action id for this side takes precedence over the remembered id.
            return measId ?? this.measurementId;
        }

        private void Store(
            LoudnessScalingScore score,
            DateTime? measId)
        {
            AudService.Instance.Audiometer.GetMeasurementSettings(
                out var measSettings);

            var numericScore = EnumUtil.GetNumericalLsScore(score);

            LoudnessScalingTestHandler.Log(
                $"Storing {numericScore} (manual)");

            var ls = LoudnessScalingValueHandler.Instance.GetAction(
                measId,
                measSettings.MeasCond.SignalOutput1);

            // The score is recorded against the tone point currently set on the audiometer, not
            // against values passed in.
            ls.Update(
                measSettings.TonePoint.Freq1,
                measSettings.TonePoint.Intensity1,
                numericScore);

            this.measurementId = ls.Id;

            LoudnessScalingValueHandler.Instance.StoreActionData(ls);
        }

        private bool IsLeft()
        {
            return this.MeasurementSide == RightLeft.Left;
        }

        #endregion
    }
}
