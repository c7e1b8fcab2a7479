/*
 * Builds the TE version of the clipboard export, taking everything from the shared TE/SE base
 * command except the mode section. That section writes the test-info prefix for the curve, then a
 * mode header reading NonLinear or Linear according to the setup's NonLinearStimulus flag.
 */
using System.Text;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Te
{
    class CopyToClipboardCommand : TeSeCommon.CopyToClipboardCommand
    {
        public CopyToClipboardCommand(Logic.BusinessLogic.IBusinessLogic logic, IProcessProperties processProperties,
            CurveId curveId, bool allCurves, bool bothEars)
            : base(logic, processProperties, curveId, allCurves, bothEars)
        {

        }

        protected override void AppendLinearMode(TeSeMeasurementSetupCommon teSeMeasurementSetup, CurveId curveId,
            StringBuilder clipboard)
        {
            // The cast must succeed, because the mode below is read from NonLinearStimulus.
            var teMeasurementSetup = teSeMeasurementSetup as TeMeasurementSetup;
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardMode,
                teMeasurementSetup.NonLinearStimulus
                    ? EnumTypeConverter.ConvertToString(MeasurementMode.NonLinear)
                    : EnumTypeConverter.ConvertToString(MeasurementMode.Linear), clipboard);
        }

    }
}
