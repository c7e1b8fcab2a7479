/*
 * Fills in the DP-IO parts of the clipboard text that the base DpCommon copy command builds, by
 * overriding three of its hooks. AppendLevel and AppendFrequency add header lines taken from the
 * measurement setup, and AppendMeasuredLevel adds the stimulus and measured levels for one point
 * of a row. All three cast the setup to DpIoMeasurementSetup, so they expect the data to come from
 * a DP-IO measurement.
 */
using System.Text;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    internal class CopyToClipboardCommand : DpCommon.CopyToClipboardCommand
    {
        public CopyToClipboardCommand(IBusinessLogic logic, IProcessProperties processProperties,
                                            CurveId curveId, bool allCurves, bool bothEars)
            : base(logic, processProperties, curveId, allCurves, bothEars)
        {
        }

        #region CopyToClpboardCommandImplementation methods

        /// <summary>
        /// Writes seven header lines in a fixed order: L1 minimum, maximum and interval, then the
        /// same three for L2, then the test frequency. Each line gets a TestInfo pre-info for the
        /// curve first, and each value goes through CheckAndRoundValue with 0. The as-cast yields
        /// null for any setup that is not a DpIoMeasurementSetup, and the first property access
        /// then throws.
        /// </summary>
        protected override void AppendLevel(CurveId curveId, System.Text.StringBuilder clipboard, DpMeasurementSetup dpMeasurementSetup)
        {
            DpIoMeasurementSetup dpIoMeasurementSetup = dpMeasurementSetup as DpIoMeasurementSetup;
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardL1Minimum, CheckAndRoundValue(dpIoMeasurementSetup.L1Minimum, 0), clipboard);
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardL1Maximum, CheckAndRoundValue(dpIoMeasurementSetup.L1Maximum, 0), clipboard);
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardL1Interval, CheckAndRoundValue(dpIoMeasurementSetup.L1Step, 0), clipboard);
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardL2Minimum, CheckAndRoundValue(dpIoMeasurementSetup.L2Minimum, 0), clipboard);
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardL2Maximum, CheckAndRoundValue(dpIoMeasurementSetup.L2Maximum, 0), clipboard);
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardL2Interval, CheckAndRoundValue(dpIoMeasurementSetup.L2Step, 0), clipboard);
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardFrequencySelection, CheckAndRoundValue(dpIoMeasurementSetup.TestFrequency, 0), clipboard);
        }

        /// <summary>
        /// Adds only the test frequency line, again preceded by TestInfo pre-info.
        /// </summary>
        protected override void AppendFrequency(CurveId curveId, System.Text.StringBuilder clipboard, DpMeasurementSetup dpMeasurementSetup)
        {
            DpIoMeasurementSetup dpIoMeasurementSetup = dpMeasurementSetup as DpIoMeasurementSetup;
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardFrequencySelection, CheckAndRoundValue(dpIoMeasurementSetup.TestFrequency, 0), clipboard);
        }

        /// <summary>
        /// Appends four cells, each followed by a tab: the L1 and L2 stimulus levels derived as
        /// minimum plus pointIx times step, then the F1 and F2 levels stored on the point. For
        /// example, L1Minimum 40, L1Step 5 and pointIx 3 give 55. pointIx must be a valid index
        /// into DpPoints.
        /// </summary>
        protected override void AppendMeasuredLevel(DpCurve curve, CurveId curveId, StringBuilder clipboard, int pointIx)
        {
            DpIoMeasurementSetup dpIoMeasurementSetup = curve.MeasurementSetup as DpIoMeasurementSetup;
            clipboard.Append(CheckAndRoundValue(dpIoMeasurementSetup.L1Minimum + pointIx * dpIoMeasurementSetup.L1Step, 0) + "\t"
                           + CheckAndRoundValue(dpIoMeasurementSetup.L2Minimum + pointIx * dpIoMeasurementSetup.L2Step, 0) + "\t"
                           + CheckAndRoundValue(curve.DpPoints[pointIx].F1Level, 0) + "\t"
                           + CheckAndRoundValue(curve.DpPoints[pointIx].F2Level, 0) + "\t");
        }
        #endregion

    }
}
