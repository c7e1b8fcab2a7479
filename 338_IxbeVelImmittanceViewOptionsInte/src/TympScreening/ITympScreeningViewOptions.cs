/*
 * Declares read-only tymp view settings in two groups, one for post-fitting analysis and one for
 * screening, and a clone that keeps the interface type.
 */
namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Tymp;
    using Jalvetro.Framework.DI.Interface.Register;
    using ValdaVan.Modules.Common.EventProcessing.Interface;

    public interface ITympScreeningViewOptions :
        ISettings
    {
        // Used for post-fitting analysis
        bool? ShowNormArea { get; }
        /// <summary>
        /// This option, ShowNormArea, the two vertical scales and UseAutoScale are nullable, so a
        /// reader must handle the case where no value is set.
        /// </summary>
        BaselineCompensation? BaselineCompensation { get; }
        BaselineReference BaselineReference { get; }
        TympCurvePresentation TympCurvePresentation { get; }
        /// <summary>
        /// Baselined and not-baselined curves each keep their own vertical scale.
        /// </summary>
        VerticalTympScale? VerticalTympScaleBaselined { get; }
        VerticalTympScale? VerticalTympScaleNotBaselined { get; }
        bool? UseAutoScale { get; }
        bool UseDefaultPressureScale { get; }
        bool UseTympanicWidth { get; }

        // Used for screening
        TympNormDataOverlay[] NormAreas { get; }
        bool[] AlwaysShowScreeningFrequencies { get; }
        bool UseBinauralView { get; }
        TympMeasurementSelectionState MyTympSelectionState { get; }

        /// <summary>
        /// Returns the copy typed as ITympScreeningViewOptions, so callers need no cast.
        /// </summary>
        ITympScreeningViewOptions TypedClone();        
    }
}
