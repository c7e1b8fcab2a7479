/*
 * Translates the plugin's DSL, DSL4, NAL-NL1 and NAL-NL2 settings into the Hl2Spl target-rule
 * types Transducer, Coupler, Earpiece and ReugOrientation, as extension methods on each source
 * enum. Each conversion is a switch with no shared state, so the calls can come in any order.
 * Several source values collapse onto one target value. Most converters throw
 * ArgumentOutOfRangeException for values they do not list, but the DSL4 and NAL-NL1 earpiece
 * converters never throw.
 */
using System;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    public static class Hl2SplTypeConverters
    {
        /// <summary>
        /// Each UF3 variant maps to the same transducer as its base value: Ar01 and Ar01Uf3 both
        /// give AR01, and Ar22a and Ar22Uf3 both give AR22A. Bone maps to B81.
        /// </summary>
        public static Transducer ToHl2SplTransducer(this DslTransducer transducer)
        {
            switch (transducer)
            {
                case DslTransducer.Ar01:
                case DslTransducer.Ar01Uf3:
                    return Transducer.AR01;

                case DslTransducer.Ar22a:
                    return Transducer.AR22A;
                case DslTransducer.Ar22Uf3:
                    return Transducer.AR22A;
                case DslTransducer.Bone:
                    return Transducer.B81;

                case DslTransducer.Dd45Dhh:
                    return Transducer.DD45_DHH;

                case DslTransducer.Dd45Neutral:
                    return Transducer.DD45_NEUTRAL;

                case DslTransducer.DtplusLound:
                    return Transducer.DT1500_LOUND;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("DslTransducer = {0} not supported", transducer.ToString()));
            }
        }

        /// <summary>
        /// DSL4 has no AR22 entry, so only the Ax01 pair, Bone and the three DD45/DT values
        /// convert, and AR22A is never produced here.
        /// </summary>
        public static Transducer ToHl2SplTransducer(this Dsl4Transducer transducer)
        {
            switch (transducer)
            {
                case Dsl4Transducer.Ax01:      // DSL4 equivalent of DSL AR01
                case Dsl4Transducer.Ax01Uf3:    
                    return Transducer.AR01;

                case Dsl4Transducer.Bone:       // DSL4 equivalent of DSL Bone
                    return Transducer.B81;

                case Dsl4Transducer.Dd45Dhh:    // DSL4 equivalent of DSL DD45-DHH
                    return Transducer.DD45_DHH;

                case Dsl4Transducer.Dd45Neutral: // DSL4 equivalent of DSL DD45-NEUTRAL
                    return Transducer.DD45_NEUTRAL;

                case Dsl4Transducer.DtplusLound: // DSL4 equivalent of DSL DT1500+
                    return Transducer.DT1500_LOUND;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("Dsl4Transducer = {0} not supported", transducer.ToString()));
            }
        }

        /// <summary>
        /// Here Ar22Uf3 gives AR01, not AR22A as in the DSL mapping, and NalNl1Transducer.Ar22 is
        /// not listed, so it throws. The orientation is read only for Dd45; for the other
        /// transducers any orientation is accepted.
        /// </summary>
        public static Transducer ToHl2SplTransducer(this NalNl1Transducer transducer, NalNl1Orientation nalnl1Orientation)
        {
            switch (transducer)
            {
                case NalNl1Transducer.Ar01:
                    return Transducer.AR01;

                case NalNl1Transducer.Ar22Uf3:
                    return Transducer.AR01;

                // For Dd45, NeutralPosition gives DD45_DHH and HearingProtector gives
                // DD45_NEUTRAL. Any other orientation value throws, even though the transducer
                // itself is supported.
                case NalNl1Transducer.Dd45:
                {
                    switch (nalnl1Orientation)
                    {
                        case NalNl1Orientation.NeutralPosition:
                            return Transducer.DD45_DHH;

                        case NalNl1Orientation.HearingProtector:
                            return Transducer.DD45_NEUTRAL;
                        default:
                            throw new ArgumentOutOfRangeException(string.Format("NalNl1Orientation = {0} not supported", nalnl1Orientation.ToString()));
                    }
                }
                case NalNl1Transducer.Bone:
                    return Transducer.B81;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("NalNl1Transducer = {0} not supported", transducer.ToString()));
            }
        }

        /// <summary>
        /// Uses the same table as the NAL-NL1 version, including the orientation choice for Dd45.
        /// Any NalNl2Transducer value outside the four listed cases throws.
        /// </summary>
        public static Transducer ToHl2SplTransducer(this NalNl2Transducer transducer, NalNl2Orientation nalnl2Orientation)
        {
            switch (transducer)
            {
                case NalNl2Transducer.Ar01:
                    return Transducer.AR01;

                case NalNl2Transducer.Ar22Uf3:
                    return Transducer.AR01;

                case NalNl2Transducer.Dd45:
                {
                    switch (nalnl2Orientation)
                    {
                        case NalNl2Orientation.NeutralPosition:
                            return Transducer.DD45_DHH;

                        case NalNl2Orientation.HearingProtector:
                            return Transducer.DD45_NEUTRAL;
                        default:
                            throw new ArgumentOutOfRangeException(string.Format("NalNl2Orientation = {0} not supported", nalnl2Orientation.ToString()));
                    }
                }
                case NalNl2Transducer.Bone:
                    return Transducer.B81;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("NalNl2Transducer = {0} not supported", transducer.ToString()));
            }
        }


        /// <summary>
        /// The 2cc coupler and the simulated ear map to HMC, while the default and the 6cc coupler
        /// map to Ieee.
        /// </summary>
        public static Coupler ToHl2SplCouplerType(this DslRecdType dslRecdType)
        {
            switch (dslRecdType)
            {
                case DslRecdType.DslDefault:
                    return Coupler.Ieee;

                case DslRecdType.DslCoupler2cc:
                    return Coupler.HMC;

                case DslRecdType.DslCoupler6cc:
                    return Coupler.Ieee;               

                case DslRecdType.DslSimulatedEar:
                    return Coupler.HMC;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("DslRecdType = {0} not supported", dslRecdType.ToString()));
            }
        }

        /// <summary>
        /// The two DSL4 values mirror the DSL default and 2cc cases and give Ieee and HMC.
        /// </summary>
        public static Coupler ToHl2SplCouplerType(this Dsl4RecdType recdType)
        {
            switch (recdType)
            {
                case Dsl4RecdType.Dsl4Default:    // DSL4 equivalent of DSL Default
                    return Coupler.Ieee;

                case Dsl4RecdType.Dsl4Coupler:    // DSL4 equivalent of DSL 2cc.coupler
                    return Coupler.HMC;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("Dsl4RecdType = {0} not supported", recdType.ToString()));
            }
        }

        /// <summary>
        /// The default here maps to HMC, whereas the DSL default maps to Ieee. Cc gives Ieee and
        /// Coupler gives HMC.
        /// </summary>
        public static Coupler ToHl2SplCouplerType(this NalNl1RECDType recdType)
        {
            switch (recdType)
            {
                case NalNl1RECDType.Default:
                    return Coupler.HMC;

                case NalNl1RECDType.Cc:
                    return Coupler.Ieee;

                case NalNl1RECDType.Coupler:
                    return Coupler.HMC;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("NalNl1RECDType = {0} not supported", recdType.ToString()));
            }
        }

        /// <summary>
        /// NAL-NL2 has no default entry, so only Cc and Coupler convert.
        /// </summary>
        public static Coupler ToHl2SplCouplerType(this NalNl2Coupler recdType)
        {
            switch (recdType)
            {
                case NalNl2Coupler.Cc:
                    return Coupler.Ieee;

                case NalNl2Coupler.Coupler:
                    return Coupler.HMC;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("NalNl2Coupler = {0} not supported", recdType.ToString()));
            }
        }

        /// <summary>
        /// Pairs with the DSL coupler mapping: the default and 2cc cases use the Default earpiece,
        /// while the 6cc coupler and the simulated ear use Occluded.
        /// </summary>
        public static Earpiece ToHl2SplEarpiece(this DslRecdType dslRecdType)
        {
            switch (dslRecdType)
            {
                case DslRecdType.DslDefault:
                    return Earpiece.Default;
                case DslRecdType.DslCoupler2cc:
                    return Earpiece.Default;
                case DslRecdType.DslCoupler6cc:
                    return Earpiece.Occluded;
                case DslRecdType.DslSimulatedEar:
                    return Earpiece.Occluded;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("DslRecdType = {0} not supported", dslRecdType.ToString()));
            }
        }

        /// <summary>
        /// Returns Default for every DSL4 value, so the argument only selects this overload for
        /// extension-call syntax.
        /// </summary>
        public static Earpiece ToHl2SplEarpiece(this Dsl4RecdType recdType)
        {
            return Earpiece.Default;
        }

        /// <summary>
        /// The earpiece is chosen from the transducer alone, and recdType only selects the
        /// overload. Ar22Uf3 gives Occluded. Ar01, Ar22, Bone and any unlisted value give Default,
        /// so this converter never throws.
        /// </summary>
        public static Earpiece ToHl2SplEarpiece(this NalNl1RECDType recdType, NalNl1Transducer transducer)
        {
            switch (transducer)
            {
                case NalNl1Transducer.Ar01:
                case NalNl1Transducer.Ar22:
                default:
                    return Earpiece.Default;
                case NalNl1Transducer.Ar22Uf3:
                    return Earpiece.Occluded;
                case NalNl1Transducer.Bone:
                    return Earpiece.Default;
            }
        }

        /// <summary>
        /// NalNl2Earpiece.Earpiece gives Default and Open gives Occluded; any other value throws.
        /// </summary>
        public static Earpiece ToHl2SplEarpiece(this NalNl2Earpiece nalNl2Earpiece)
        {
            switch (nalNl2Earpiece)
            {
                case NalNl2Earpiece.Earpiece:
                    return Earpiece.Default;

                case NalNl2Earpiece.Open:
                    return Earpiece.Occluded;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("NalNl2Earpiece = {0} not supported", nalNl2Earpiece.ToString()));
            }
        }

        /// <summary>
        /// Maps each of the three DSL angles one to one onto its ReugOrientation counterpart.
        /// </summary>
        public static ReugOrientation ToHl2SplReugOrientation(this DslReugOrientation dslReugOrientation)
        {
            switch (dslReugOrientation)
            {
                case DslReugOrientation.At0:
                    return ReugOrientation.At0;

                case DslReugOrientation.At45:
                    return ReugOrientation.At45;

                case DslReugOrientation.At90:
                    return ReugOrientation.At90;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("DslReugOrientation = {0} not supported", dslReugOrientation.ToString()));
            }
        }

        /// <summary>
        /// DSL4 spells the angles as words, and each maps to the matching At value.
        /// </summary>
        public static ReugOrientation ToHl2SplReugOrientation(this Dsl4Orientation dsl4Orientation)
        {
            switch (dsl4Orientation)
            {
                case Dsl4Orientation.Zero:              // DSL4 equivalent of DSL AT_0
                    return ReugOrientation.At0;

                case Dsl4Orientation.FourtyFive:        // DSL4 equivalent of DSL AT_45
                    return ReugOrientation.At45;

                case Dsl4Orientation.Ninety:            // DSL4 equivalent of DSL AT_90
                    return ReugOrientation.At90;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("Dsl4Orientation = {0} not supported", dsl4Orientation.ToString()));
            }
        }

        /// <summary>
        /// NeutralPosition gives At0 and HearingProtector gives At45, so At90 is never produced
        /// from NAL-NL1.
        /// </summary>
        public static ReugOrientation ToHl2SplReugOrientation(this NalNl1Orientation nalnl1Orientation)
        {
            switch (nalnl1Orientation)
            {
                case NalNl1Orientation.NeutralPosition:
                    return ReugOrientation.At0;

                case NalNl1Orientation.HearingProtector:
                    return ReugOrientation.At45;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("NalNl1Orientation = {0} not supported", nalnl1Orientation.ToString()));
            }
        }

        /// <summary>
        /// Uses the same table as the NAL-NL1 orientation mapping.
        /// </summary>
        public static ReugOrientation ToHl2SplReugOrientation(this NalNl2Orientation nalnl2Orientation)
        {
            switch (nalnl2Orientation)
            {
                case NalNl2Orientation.NeutralPosition:
                    return ReugOrientation.At0;

                case NalNl2Orientation.HearingProtector:
                    return ReugOrientation.At45;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("NalNl2Orientation = {0} not supported", nalnl2Orientation.ToString()));
            }
        }
    }
}
