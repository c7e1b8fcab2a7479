using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    /// <summary>
    /// Maps enum values between the model and the target-rule modules by name, so each new member
    /// needs a case added on both sides.
    /// </summary>
    public static class HlSplTypeConverters
    {
        /// <summary>
        /// Any value not listed, including a newly added member, silently falls back to Rec_HB3
        /// rather than throwing.
        /// </summary>
        public static Transducer ToTransducer(this Modules.Pmm.RearModel.Interface.Transducer transducer)
        {
            switch (transducer)
            {
                case Modules.Pmm.RearModel.Interface.Transducer.Rec_HB3:
                    return Transducer.Rec_HB3;
                case Modules.Pmm.RearModel.Interface.Transducer.Rec_HB7:
                    return Transducer.Rec_HB7;
                case Modules.Pmm.RearModel.Interface.Transducer.Rec_HF6:
                    return Transducer.Rec_HF6;
                case Modules.Pmm.RearModel.Interface.Transducer.Rec_HG7:
                    return Transducer.Rec_HG7;
                case Modules.Pmm.RearModel.Interface.Transducer.Rec_HP9:
                    return Transducer.Rec_HP9;
                case Modules.Pmm.RearModel.Interface.Transducer.Rec_HF12:
                    return Transducer.Rec_HF12;
            }

            return Transducer.Rec_HB3;
        }

        /// <summary>
        /// Unlisted couplers fall back to DSM_v1.
        /// </summary>
        public static Coupler ToCoupler(this Modules.Pmm.RearModel.Interface.Coupler coupler)
        {
            switch (coupler)
            {
                case Modules.Pmm.RearModel.Interface.Coupler.DSM_v1:
                    return Coupler.DSM_v1;
                case Modules.Pmm.RearModel.Interface.Coupler.ZwVerriegelt_v1:
                    return Coupler.ZwVerriegelt_v1;
            }

            return Coupler.DSM_v1;
        }

        /// <summary>
        /// Unlisted earpieces fall back to Standard.
        /// </summary>
        public static Earpiece ToEarpiece(this Modules.Pmm.RearModel.Interface.Earpiece earpiece)
        {
            switch (earpiece)
            {
                case Modules.Pmm.RearModel.Interface.Earpiece.Standard:
                    return Earpiece.Standard;
                case Modules.Pmm.RearModel.Interface.Earpiece.SMI:
                    return Earpiece.SMI;
            }

            return Earpiece.Standard;
        }

        /// <summary>
        /// Unlisted orientations fall back to TIP.
        /// </summary>
        public static ReugOrientation ToReugOrientation(this Modules.Pmm.RearModel.Interface.ReugOrientation orientation)
        {
            switch (orientation)
            {
                case Modules.Pmm.RearModel.Interface.ReugOrientation.TIP:
                    return ReugOrientation.TIP;
                case Modules.Pmm.RearModel.Interface.ReugOrientation.BTE:
                    return ReugOrientation.BTE;
                case Modules.Pmm.RearModel.Interface.ReugOrientation.ITE:
                    return ReugOrientation.ITE;
            }

            return ReugOrientation.TIP;
        }

        /// <summary>
        /// Any mode other than Direct or NAL is treated as Direct.
        /// </summary>
        public static FittingMode ToFittingMode(this Modules.Pmm.Interface.FittingMode fittingMode)
        {
            switch (fittingMode)
            {
                case Modules.Pmm.Interface.FittingMode.Direct:
                    return FittingMode.Direct;
                case Modules.Pmm.Interface.FittingMode.NAL:
                    return FittingMode.NAL;
                default:
                    return FittingMode.Direct;
            }
        }
    }
}
