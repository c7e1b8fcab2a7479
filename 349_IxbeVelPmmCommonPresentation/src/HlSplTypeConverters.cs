/*
 * Maps enum values from the rear-model and Pmm interface namespaces onto the matching enums of the
 * Hl2Spl target-rule types, as extension methods that the prediction providers below call before
 * handing fitting details to a predictor. Each converter matches value by value. Any value it does
 * not list falls back to that enum's first listed member (Rec_HB3, DSM_v1, Standard, TIP or
 * Direct), so unmatched input never throws.
 */
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    public static class HlSplTypeConverters
    {
        /// <summary>
        /// Six transducer values map one to one. Any other value of the source enum falls through
        /// the switch to the default below.
        /// </summary>
        public static Transducer ToTransducer(this IxbeVel.Pmm.RearModel.Interface.Transducer transducer)
        {
            switch (transducer)
            {
                case IxbeVel.Pmm.RearModel.Interface.Transducer.Rec_HB3:
                    return Transducer.Rec_HB3;
                case IxbeVel.Pmm.RearModel.Interface.Transducer.Rec_HB7:
                    return Transducer.Rec_HB7;
                case IxbeVel.Pmm.RearModel.Interface.Transducer.Rec_HF6:
                    return Transducer.Rec_HF6;
                case IxbeVel.Pmm.RearModel.Interface.Transducer.Rec_HG7:
                    return Transducer.Rec_HG7;
                case IxbeVel.Pmm.RearModel.Interface.Transducer.Rec_HP9:
                    return Transducer.Rec_HP9;
                case IxbeVel.Pmm.RearModel.Interface.Transducer.Rec_HF12:
                    return Transducer.Rec_HF12;
            }

            // Reached only for a value outside the six cases. It yields Rec_HB3, the same result
            // as an explicit Rec_HB3 input, so a caller cannot tell the two apart from the output.
            return Transducer.Rec_HB3;
        }

        /// <summary>
        /// Only DSM_v1 and ZwVerriegelt_v1 are matched, and every other coupler value becomes
        /// DSM_v1.
        /// </summary>
        public static Coupler ToCoupler(this IxbeVel.Pmm.RearModel.Interface.Coupler coupler)
        {
            switch (coupler)
            {
                case IxbeVel.Pmm.RearModel.Interface.Coupler.DSM_v1:
                    return Coupler.DSM_v1;
                case IxbeVel.Pmm.RearModel.Interface.Coupler.ZwVerriegelt_v1:
                    return Coupler.ZwVerriegelt_v1;
            }

            return Coupler.DSM_v1;
        }

        /// <summary>
        /// Standard and SMI map directly, and any other earpiece value becomes Standard.
        /// </summary>
        public static Earpiece ToEarpiece(this IxbeVel.Pmm.RearModel.Interface.Earpiece earpiece)
        {
            switch (earpiece)
            {
                case IxbeVel.Pmm.RearModel.Interface.Earpiece.Standard:
                    return Earpiece.Standard;
                case IxbeVel.Pmm.RearModel.Interface.Earpiece.SMI:
                    return Earpiece.SMI;
            }

            return Earpiece.Standard;
        }

        /// <summary>
        /// TIP, BTE and ITE map directly, and any other orientation becomes TIP.
        /// </summary>
        public static ReugOrientation ToReugOrientation(this IxbeVel.Pmm.RearModel.Interface.ReugOrientation orientation)
        {
            switch (orientation)
            {
                case IxbeVel.Pmm.RearModel.Interface.ReugOrientation.TIP:
                    return ReugOrientation.TIP;
                case IxbeVel.Pmm.RearModel.Interface.ReugOrientation.BTE:
                    return ReugOrientation.BTE;
                case IxbeVel.Pmm.RearModel.Interface.ReugOrientation.ITE:
                    return ReugOrientation.ITE;
            }

            return ReugOrientation.TIP;
        }

        /// <summary>
        /// Only Direct and NAL have their own targets. Every other value, RealEar for example,
        /// takes the default branch and becomes Direct, so UclPredictionProvider passes Direct for
        /// a RealEar request.
        /// </summary>
        public static FittingMode ToFittingMode(this IxbeVel.Pmm.Interface.FittingMode fittingMode)
        {
            switch (fittingMode)
            {
                case IxbeVel.Pmm.Interface.FittingMode.Direct:
                    return FittingMode.Direct;
                case IxbeVel.Pmm.Interface.FittingMode.NAL:
                    return FittingMode.NAL;
                default:
                    return FittingMode.Direct;
            }
        }
    }
}
