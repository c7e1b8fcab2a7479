/*
 * Maps the DSL fitting inputs (transducer, RECD type and REUG orientation) and the plugin's
 * fitting mode onto the target-rule library's enums with plain switch statements. Each mapping is
 * one-to-one or many-to-one. Any value without a case throws ArgumentOutOfRangeException, whose
 * text names that value. The methods share no state and can be called in any order. GetCouplerType
 * and GetEarpiece read the same DslRecdType, so together they split it into a coupler and an
 * earpiece.
 */
using System;

using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Plugin.Rem.DataTypes;

using TargetEarpiece = ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Earpiece;

namespace BriteMex.Plugin.Rem
{
    public static class TypeConverters
    {
        /// <summary>
        /// Ta1 and Ta4 both give Tdh, and both insert kinds give Insert, so the mapping cannot be
        /// reversed uniquely. Earphone maps to Patient and SoundField to Spl.
        /// </summary>
        public static Transducer GetDslTransducer(DslTransducer transducer)
        {
            switch (transducer)
            {
                case DslTransducer.Ta1:
                    return Transducer.Tdh;
                case DslTransducer.Ta4:
                    return Transducer.Tdh;
                case DslTransducer.Insert:
                    return Transducer.Insert;
                case DslTransducer.InsertWithKork:
                    return Transducer.Insert;
                case DslTransducer.PhoneArray:
                    return Transducer.Headphone;
                case DslTransducer.Phone:
                    return Transducer.Phone;
                case DslTransducer.Earphone:
                    return Transducer.Patient;
                case DslTransducer.SoundField:
                    return Transducer.Spl;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("transducer = {0} not supported", transducer.ToString()));
            }
            
        }

        /// <summary>
        /// Together with GetEarpiece, Spl gives Hearaid with Tip, Corr gives Corr with Tip,
        /// FreeField gives Hearaid with Mold, and FreeFieldCorr gives Corr with Mold. The pair of
        /// results therefore identifies the input.
        /// </summary>
        public static Coupler GetCouplerType(DslRecdType dslRecdType)
        {
            switch (dslRecdType)
            {
                case DslRecdType.Spl:
                    return Coupler.Hearaid;
                case DslRecdType.Corr:
                    return Coupler.Corr;
                case DslRecdType.FreeField:
                    return Coupler.Hearaid;
                case DslRecdType.FreeFieldCorr:
                    return Coupler.Corr;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("dslRecdType = {0} not supported", dslRecdType.ToString()));
            }
        }

        /// <summary>
        /// Returns the target-rule Earpiece through the TargetEarpiece alias, because a bare
        /// Earpiece in this namespace resolves to BriteMex.Plugin.Rem.Earpiece instead.
        /// </summary>
        public static TargetEarpiece GetEarpiece(DslRecdType dslRecdType)
        {
            switch (dslRecdType)
            {
                case DslRecdType.Spl:
                    return TargetEarpiece.Tip;
                case DslRecdType.Corr:
                    return TargetEarpiece.Tip;
                case DslRecdType.FreeField:
                    return TargetEarpiece.Mold;
                case DslRecdType.FreeFieldCorr:
                    return TargetEarpiece.Mold;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("dslRecdType = {0} not supported", dslRecdType.ToString()));
            }
        }

        /// <summary>
        /// Frontal maps to Inverted and Vertical maps to Upright, so the names change. Horizontal
        /// keeps its name.
        /// </summary>
        public static ReugOrientation GetOrientation(DslReugOrientation dslReugOrientation)
        {
            switch (dslReugOrientation)
            {
                case DslReugOrientation.Frontal:
                    return ReugOrientation.Inverted;
                case DslReugOrientation.Horizontal:
                    return ReugOrientation.Horizontal;
                case DslReugOrientation.Vertical:
                    return ReugOrientation.Upright;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("dslReugOrientation = {0} not supported", dslReugOrientation.ToString()));
            }
        }

        /// <summary>
        /// Only RealEar and Coupler are mapped, and any other Types.FittingMode value throws. A
        /// mode added to that enum needs a case here.
        /// </summary>
        public static FittingMode GetFittingMode(Types.FittingMode fittingMode)
        {
            switch (fittingMode)
            {
                case Types.FittingMode.RealEar:
                    return FittingMode.Real;
                case Types.FittingMode.Coupler:
                    return FittingMode.Coupler;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("fittingMode = {0} not supported", fittingMode.ToString()));
            }
        }
    }

}
