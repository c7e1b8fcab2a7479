/*
 * Interface for an updater registered as IGlobalSingletonDependency. It takes graph targets
 * through AddTarget and has separate calls for the norm area, unit, legend, Y axis, pressure scale
 * and curves. Initialize and Uninitialize are declared alongside them.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.Presentation.Interface.TympScreening
{
    public interface ITympGraphUpdaterBase: IGlobalSingletonDependency
    {
        /// <summary>
        /// The target is typed as object, so the interface puts no type limit on what gets
        /// registered.
        /// </summary>
        void AddTarget(object tympGraphVm);
        /// <summary>
        /// allowShowNormArea is a nullable bool, so null is a third possible value besides true and
        /// false.
        /// </summary>
        void UpdateShowNormArea(bool? allowShowNormArea, bool useBaselineCompensation, TympCurvePresentation tympCurvePresentation);
        void SetNormArea(TympNormDataOverlay tnData);
        void SetTympUnit(AdmittanceUnit unit);
        void UpdateLegend(BaselineCompensation baselineCompensation, TympCurvePresentation curvePresentation, Ear ear, bool useBinauralView);
        void UpdateYAxis(VerticalTympScale basedlinedScale, VerticalTympScale notBaselinedScale, bool useBaselineCompensation, int probeToneFrequency, bool useAutoScaling);
        void SetPressureScale(bool useDefaultPressureScale);
        void UpdateCurves(ITympReadModel tymp, LeftRightBoth viewSide, TympCurvePresentation curvePresentation, BaselineCompensation baselineCompensation, BaselineReference baselineReference);

        void Initialize();
        void Uninitialize();
    }
}
