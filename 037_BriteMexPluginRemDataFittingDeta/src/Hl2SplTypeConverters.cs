/*
 * Extension methods that translate the custom-rule enums into the Hl2Spl target-rule enums used by
 * FittingDetailsCustom's IGenericFittingDetails members. Each method is a plain switch with one
 * case per supported value and throws ArgumentOutOfRangeException for any other value. A member
 * added to a custom enum therefore needs a matching case here before it can reach the interface.
 */
using System;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Plugin.Rem.DataTypes;
using Hl2Spl = ValdaVan.Modules.Common.Hl2Spl;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_5
{
    public static class Hl2SplTypeConverters
    {
        /// <summary>
        /// Several transducers share a target: Broadband and Headphone both give OriginalRECD, and
        /// both inverted speakers give NewVariaREED, so this mapping cannot be reversed uniquely.
        /// </summary>
        public static Hl2Spl.TargetRuleTypes.Interface.Transducer ToHl2SplTransducer(this CustomTransducer transducer)
        {
            switch (transducer)
            {
                case CustomTransducer.Broadband: return Hl2Spl.TargetRuleTypes.Interface.Transducer.OriginalRECD;
                case CustomTransducer.Headphone: return Hl2Spl.TargetRuleTypes.Interface.Transducer.OriginalRECD;
                case CustomTransducer.InvertedFonixSpeaker: return Hl2Spl.TargetRuleTypes.Interface.Transducer.NewVariaREED;
                case CustomTransducer.InvertedOnsetSpeaker: return Hl2Spl.TargetRuleTypes.Interface.Transducer.NewVariaREED;
                case CustomTransducer.NormalFonixSpeaker: return Hl2Spl.TargetRuleTypes.Interface.Transducer.HigherFrequencyExtension;
                case CustomTransducer.NormalOnsetSpeaker: return Hl2Spl.TargetRuleTypes.Interface.Transducer.RIC;
                case CustomTransducer.PhonakSpeaker: return Hl2Spl.TargetRuleTypes.Interface.Transducer.CIC;
                case CustomTransducer.USASpeaker: return Hl2Spl.TargetRuleTypes.Interface.Transducer.LowerFrequencyExtension;
                // The unsupported value's name goes into the exception text, and callers see the
                // exception when they read IGenericFittingDetails.Transducer.
                default: throw new ArgumentOutOfRangeException(String.Format("CustomTransducer = {0} not supported", transducer.ToString()));
            }
        }

        /// <summary>
        /// Only Coupler and Ear are mapped, the same two values that
        /// FittingDetailsCustom.SetRecdType assigns and that its default uses.
        /// </summary>
        public static Hl2Spl.TargetRuleTypes.Interface.Coupler ToHl2SplCouplerType(this CustomCouplerAdapter couplerAdapter)
        {
            switch (couplerAdapter)
            {
                case CustomCouplerAdapter.Coupler: return Hl2Spl.TargetRuleTypes.Interface.Coupler.HA2Cplr;   // In SPL the naming does not consider HA2 and 2CC classification any longer
                case CustomCouplerAdapter.Ear: return Hl2Spl.TargetRuleTypes.Interface.Coupler.HATS;
                default: throw new ArgumentOutOfRangeException(String.Format("CustomCouplerAdapter = {0} not supported", couplerAdapter.ToString()));
            }
        }

        /// <summary>
        /// Standard maps to Std and Closed maps to Cl, matching the two values SetRecdType assigns;
        /// any other value throws.
        /// </summary>
        public static Hl2Spl.TargetRuleTypes.Interface.Earpiece ToHl2SplEarpiece(this CustomEarpiece earPiece)
        {
            switch (earPiece)
            {
                case CustomEarpiece.Standard: return Hl2Spl.TargetRuleTypes.Interface.Earpiece.Std;
                case CustomEarpiece.Closed: return Hl2Spl.TargetRuleTypes.Interface.Earpiece.Cl;
                default: throw new ArgumentOutOfRangeException(String.Format("CustomEarpiece = {0} not supported", earPiece.ToString()));
            }
        }

        /// <summary>
        /// Maps the three supported orientations one to one, with Zero, the default orientation in
        /// FittingDetailsCustom, becoming MinPft0.
        /// </summary>
        public static Hl2Spl.TargetRuleTypes.Interface.ReugOrientation ToHl2SplReugOrientation(this CustomReugOrientation customReugOrientation)
        {
            switch (customReugOrientation)
            {
                case CustomReugOrientation.Zero: return ReugOrientation.MinPft0;      // "Default", is Min Pft 0
                case CustomReugOrientation.MinPft90: return ReugOrientation.MinPft90;
                case CustomReugOrientation.Ear: return ReugOrientation.Ear;
                default: throw new ArgumentOutOfRangeException(String.Format("CustomReugOrientation = {0} not supported", customReugOrientation.ToString()));
            }
        }
    }
}
