/*
 * Supplies the DP-gram parts of a clipboard text export by overriding hooks of the shared DpCommon
 * copy command. Header hooks write the L1/L2 stimulus levels, the frequency range and the points
 * per octave, and each line is led by the test-info prefix for its curve. The per-point hook
 * appends the tab-separated levels for one row. Every hook casts the measurement setup to
 * DpGramMeasurementSetup, so each relies on receiving that type.
 */
using System.Linq;
using System.Text;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    internal class CopyToClipboardCommand : DpCommon.CopyToClipboardCommand
    {
        public CopyToClipboardCommand(IBusinessLogic logic, IProcessProperties processProperties, CurveId curveId, bool allCurves, bool bothEars)
            : base(logic, processProperties, curveId,allCurves, bothEars) { }

        protected override void AppendLevel(CurveId curveId, StringBuilder clipboard, DpMeasurementSetup dpMeasurementSetup)
        {
            var dpGramMeasurementSetup = dpMeasurementSetup as DpGramMeasurementSetup;
            // Each header line is preceded by the test-info prefix and the curve identity.
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            // Levels are rounded to zero decimals through CheckAndRoundValue, so a level of 65.4
            // is written as 65.
            AppendHeaderLine(StringResources.strClipboardL1Intensity, CheckAndRoundValue(
                dpGramMeasurementSetup.L1, 0), clipboard);
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardL2Intensity, CheckAndRoundValue(
                dpGramMeasurementSetup.L2, 0), clipboard);
        }

        protected override void AppendFrequency(CurveId curveId, StringBuilder clipboard,
            DpMeasurementSetup dpMeasurementSetup)
        {
            var dpGramMeasurementSetup = dpMeasurementSetup as DpGramMeasurementSetup;
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardFrequencySelection, GetFrequency(dpGramMeasurementSetup), clipboard);
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            // Advanced selection prints "-", Fr_6 prints an empty string, and any other value is
            // converted with EnumTypeConverter.
            AppendHeaderLine(StringResources.strClipboardPointsPerOctave,
                dpGramMeasurementSetup.UseAdvandedFrequencySelection
                    ? "-"
                    : (dpGramMeasurementSetup.PointsPerOctave == PointsPerOctave.Fr_6
                        ? string.Empty
                        : EnumTypeConverter.ConvertToString(dpGramMeasurementSetup.PointsPerOctave)), clipboard);
        }

        protected override void AppendMeasuredLevel(DpCurve curve, CurveId curveId, StringBuilder clipboard, int pointIx)
        {
            var dpGramMeasurementSetup = curve.MeasurementSetup as DpGramMeasurementSetup;
            // Writes L1 and L2 from the setup, then F1Level and F2Level of point pointIx, and ends
            // with a tab so the row stays open for the next appended column.
            clipboard.Append(CheckAndRoundValue(dpGramMeasurementSetup.L1, 0) + "\t" + CheckAndRoundValue(dpGramMeasurementSetup.L2, 0)
               + "\t" + CheckAndRoundValue(curve.DpPoints[pointIx].F1Level, 0) + "\t" + CheckAndRoundValue(curve.DpPoints[pointIx].F2Level, 0) + "\t");
        }

        /// <summary>
        /// Returns "start - end" rounded to whole numbers, or "-" when no usable start exists.
        /// </summary>
        private string GetFrequency(DpGramMeasurementSetup dpMeasurementSetup)
        {
            double startFreq;
            double endFreq = 0;
            int i = 0;
            if (dpMeasurementSetup.UseAdvandedFrequencySelection) //Multi Freq
            {
                // An empty array, or one whose first entry is NaN, has no start.
                if (dpMeasurementSetup.AdvancedFrequencySelection.Length > 0 &&
                    !double.IsNaN(dpMeasurementSetup.AdvancedFrequencySelection[0]))
                {
                    startFreq = dpMeasurementSetup.AdvancedFrequencySelection[0];
                    for (int f = 1; f < dpMeasurementSetup.AdvancedFrequencySelection.Length; f++)
                    {
                        i++;
                        // The first NaN ends the list, and the entry before it becomes the end:
                        // [1000, 2000, 4000, NaN] yields 1000 - 4000.
                        if (double.IsNaN(dpMeasurementSetup.AdvancedFrequencySelection[f])) 
                        {
                            endFreq = dpMeasurementSetup.AdvancedFrequencySelection[f - 1];
                            break;
                        }
                    }

                    // This case is reached only when no NaN stopped the scan, because i then
                    // equals Length - 1 and the last entry is the end. For example, [500, 1000]
                    // yields 500 - 1000, and a single entry [750] yields 750 - 750.
                    if (i == (dpMeasurementSetup.AdvancedFrequencySelection.Length - 1) &&
                        !double.IsNaN(dpMeasurementSetup.AdvancedFrequencySelection[dpMeasurementSetup.AdvancedFrequencySelection.Length - 1]))
                    {
                        endFreq = dpMeasurementSetup.AdvancedFrequencySelection[dpMeasurementSetup.AdvancedFrequencySelection.Length - 1];  
                    }
                }
                else
                {
                    // -1 marks the missing start, which makes the method return "-".
                    startFreq = -1;
                }
            }
            else //2F2-F1 or 2F1-F2
            {
                // Without advanced selection, the range comes directly from the lower and upper
                // frequency, with no NaN checks.
                startFreq = dpMeasurementSetup.LowerFrequency;
                endFreq = dpMeasurementSetup.UpperFrequency;
            }
            if (startFreq != -1)
            {
                return string.Format("{0} - {1}", CheckAndRoundValue(startFreq, 0), CheckAndRoundValue(endFreq, 0));
            }

            return "-";
        }
    }
}
