/*
 * Maps whichever target rule is active (DSL5, Manual, Target5, NAL1, NAL2, Custom or PUPIL) onto
 * shared transducer, coupler adapter, earpiece and hearing-aid-type values, so callers read one
 * set of properties without knowing which rule's parameter block holds the setting. Each mapping
 * getter reads TargetRule.Rule first and then branches to that rule's own input fields, falling
 * back to a default (Tdh, IEC318_2cc, None or false) when the rule or the stored value has no
 * mapping. The static staticRule and staticFittingMode fields are shared by all instances and
 * drive the IPropertyVisibility classes at the end, which show or hide properties by rule and
 * fitting mode. The per-rule parameter properties copy incoming values into their existing backing
 * objects through Initialize.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.DataTypes;
using TargetRuleKind = BriteMex.Plugin.Rem.DataTypes.TargetRule;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Summary description for Fitting Details.
    /// </summary>
    public partial class FittingDetailsSettings : RemBaseOptions<MeasurementSettingsNotificationID>, IFittingDetailsCommon
    {
        private static bool clientTypeChanged = false;

        /// <summary>
        /// Static, so a single value is shared across every instance; the visibility classes below
        /// compare its Rule to decide which rule's properties are shown. It starts at DSL5.
        /// </summary>
        internal static TargetRuleType staticRule = new TargetRuleType(TargetRuleKind.DSL5);
        /// <summary>
        /// Shared fitting mode read only by VisibleWithCoupler and VisibleWithRealEar; it starts at
        /// RealEar, so coupler-only properties are hidden until it changes.
        /// </summary>
        internal static FittingMode staticFittingMode = FittingMode.RealEar;
        private static DateTime birthDateTemp = Constants.DefaultBirthDate;

        /// <summary>
        /// Removes targets for a specified ear
        /// </summary>
        /// <param name="ear"> Specified Ear</param>
        public void ClearManualTargets(Ear ear)
        {
            // Delegates to the Manual rule's parameter block whatever rule is currently active.
            ManualInputParams.ClearManualTargets(ear);
        }

        [Browsable(false)]
        [XmlElement(Order = 79)]
        public CommonTransducer CommonTransducer
        {
            get
            {
                // Reduces each rule's own transducer enum to the smaller CommonTransducer set; the
                // two insert variants mostly collapse to InsertHa1, and any value not matched
                // falls back to Tdh, so under DSL5 a Bc50Bc100 or Ear5 choice is reported as Tdh.
                TargetRuleKind targetRule = TargetRule.Rule;

                switch (targetRule)
                {
                    // Target5 is backed by the Dsl4 transducer setting, not the DSL5 one, so the
                    // two rules can hold different transducers at once.
                    case TargetRuleKind.Target5:
                        return (Dsl4Transducer == Dsl4Transducer.InsertHa1 || Dsl4Transducer == Dsl4Transducer.InsertHa2) ?
                              CommonTransducer.InsertHa1 :
                            ((Dsl4Transducer == Dsl4Transducer.Ls0) ? CommonTransducer.Ls0 :
                            ((Dsl4Transducer == Dsl4Transducer.Ls45) ? CommonTransducer.Ls45 :
                            ((Dsl4Transducer == Dsl4Transducer.Ls90) ? CommonTransducer.Ls90 :
                                CommonTransducer.Tdh)));
                    // Manual has no transducer field of its own here and shares the DSL5 setting.
                    case TargetRuleKind.DSL5:
                    case TargetRuleKind.Manual:
                        return (DslTransducer == DslTransducer.InsertHa1 || DslTransducer == DslTransducer.InsertHa2) ?
                              CommonTransducer.InsertHa1 :
                            ((DslTransducer == DslTransducer.Ls0) ? CommonTransducer.Ls0 :
                            ((DslTransducer == DslTransducer.Ls45) ? CommonTransducer.Ls45 :
                            ((DslTransducer == DslTransducer.Ls90) ? CommonTransducer.Ls90 :
                                CommonTransducer.Tdh)));
                    case TargetRuleKind.NAL1:
                        if (NalNl1Transducer == NalNl1Transducer.InsertHa1 ||
                            NalNl1Transducer == NalNl1Transducer.InsertHa2)
                        {
                            // NAL1 is the only rule where the insert result depends on another
                            // field: with RECD type SpeechMap_2cc it yields InsertHa2, with any
                            // other RECD type InsertHa1.
                            if (NalNl1RECDType == NalNl1RECDType.SpeechMap_2cc)
                                return CommonTransducer.InsertHa2;
                            else
                                return CommonTransducer.InsertHa1;
                        }

                        // The loudspeaker option carries no angle itself; orientation picks Ls45
                        // for SideAngle45 and Ls0 for anything else, so Ls90 is never produced for
                        // NAL1.
                        if (NalNl1Transducer == NalNl1Transducer.LsCcIec)
                        {
                            if (NalNl1Orientation == NalNl1Orientation.SideAngle45)
                                return CommonTransducer.Ls45;
                            else
                                return CommonTransducer.Ls0;
                        }

                        return CommonTransducer.Tdh;
                    case TargetRuleKind.NAL2:
                        // Unlike NAL1, NAL2 maps both inserts to InsertHa1 without consulting any
                        // RECD or coupler value.
                        if (NalNl2Transducer == NalNl2Transducer.InsertHa1 ||
                            NalNl2Transducer == NalNl2Transducer.InsertHa2)
                            return CommonTransducer.InsertHa1;

                        if (NalNl2Transducer == NalNl2Transducer.LsCcIec)
                        {
                            if (NalNl2Orientation == NalNl2Orientation.SideAngle45)
                                return CommonTransducer.Ls45;
                            else
                                return CommonTransducer.Ls0;
                        }

                        return CommonTransducer.Tdh;

                    case TargetRuleKind.Custom:

                        return (CustomTransducer == CustomTransducer.InsertHa1 || CustomTransducer == CustomTransducer.InsertHa2) ?
                              CommonTransducer.InsertHa1 :
                            ((CustomTransducer == CustomTransducer.Ls0) ? CommonTransducer.Ls0 :
                            ((CustomTransducer == CustomTransducer.Ls45) ? CommonTransducer.Ls45 :
                            ((CustomTransducer == CustomTransducer.Ls90) ? CommonTransducer.Ls90 :
                                CommonTransducer.Tdh)));
                    // PUPIL and any rule without a case have no transducer choice and report Tdh.
                    default:
                        return CommonTransducer.Tdh;
                }
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public TCouplerAdapter CommonCouplerAdapter
        {
            get
            {
                // Derives the coupler adapter from the active rule's RECD or coupler field; every
                // case that breaks out of the switch lands on the IEC318_2cc return at the end.
                TargetRuleKind targetRule = TargetRule.Rule;

                switch (targetRule)
                {
                    case TargetRuleKind.DSL5:
                    case TargetRuleKind.Manual:

                        // Reads dslInputParams directly; with RECD type IEC711SLM1 this returns
                        // IEC711RECD, while CommonEarPiece reports InsertEarLarge for the same
                        // value, so the two getters split one RECD choice into an adapter and an
                        // earpiece.
                        if (dslInputParams.DslRecdType == DslRecdType.IEC711RECD || dslInputParams.DslRecdType == DslRecdType.IEC711SLM1)
                            return TCouplerAdapter.IEC711RECD;
                        else if (dslInputParams.DslRecdType == DslRecdType.First20_RECD || dslInputParams.DslRecdType == DslRecdType.IEC711RIS1)
                            return TCouplerAdapter.OEM12;

                        break;

                    case TargetRuleKind.NAL1:
                        {
                            // Three NAL1 RECD values are mapped; any other value breaks out to the
                            // IEC318_2cc default.
                            if (nalNl1InputParams.NalNl1RECDType == NalNl1RECDType.IEC318_2cc)
                                return TCouplerAdapter.IEC318_2cc;
                            else if (nalNl1InputParams.NalNl1RECDType == NalNl1RECDType.IEC711)
                                return TCouplerAdapter.IEC711RECD;
                            else if (nalNl1InputParams.NalNl1RECDType == NalNl1RECDType.SpeechMap_2cc)
                                return TCouplerAdapter.OEM12;
                        }

                        break;

                    case TargetRuleKind.NAL2:

                        if (nalNl2InputParams.NalNl2Coupler == NalNl2Coupler.IEC711)
                            return TCouplerAdapter.IEC711RECD;
                        else if (nalNl2InputParams.NalNl2Coupler == NalNl2Coupler.IEC318_2cc)
                            return TCouplerAdapter.OEM12;

                        break;
                    // PUPIL returns directly instead of breaking, though the result equals the
                    // shared default.
                    case TargetRuleKind.PUPIL:
                        return TCouplerAdapter.IEC318_2cc;
                        //No selection available. Return IEC318_2cc
                    case TargetRuleKind.Target5:
                        // Target5 reads the Dsl4 RECD type; values other than the two tested break
                        // out to IEC318_2cc.
                        if (Dsl4RecdType.First20_RECD == Dsl4RecdType)
                            return TCouplerAdapter.IEC711RECD;
                        else if (Dsl4RecdType.SpeechMap_2cc == Dsl4RecdType)
                            return TCouplerAdapter.OEM12;
                        break;

                    case TargetRuleKind.Custom:
                        // For Custom any value other than the two tested returns IEC318_2cc.
                        if (customInputParams.CustomCouplerAdapter == CustomCouplerAdapter.IEC318_2cc)
                            return TCouplerAdapter.IEC318_2cc;
                        else if (customInputParams.CustomCouplerAdapter == CustomCouplerAdapter.Oem12)
                            return TCouplerAdapter.OEM12;
                        return TCouplerAdapter.IEC318_2cc;

                }
                // Reached by every case that breaks out of the switch and by any rule with no
                // case, so an unmatched value yields IEC318_2cc rather than throwing.
                return TCouplerAdapter.IEC318_2cc;
            }
        }

        /// <summary>
        /// This property gets the Earpiece information from fitting details
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public TEarpiece CommonEarPiece
        {
            get
            {
                // Only DSL5/Manual, NAL2 and Custom carry an earpiece choice; NAL1, PUPIL and
                // Target5 return None directly.
                TargetRuleKind targetRule = TargetRule.Rule;

                switch (targetRule)
                {
                    case TargetRuleKind.DSL5:
                    case TargetRuleKind.Manual:
                        // Pairs each RECD type with an earpiece: IEC711RECD and First20_RECD give
                        // a sound tube, IEC711SLM1 and IEC711RIS1 a large insert earphone, and
                        // other values break out to None.
                        if (DslRecdType == DslRecdType.IEC711RECD || DslRecdType == DslRecdType.First20_RECD)
                            return TEarpiece.SoundTube;
                        else if (DslRecdType == DslRecdType.IEC711SLM1 || DslRecdType == DslRecdType.IEC711RIS1)
                            return TEarpiece.InsertEarLarge;

                        break;

                    case TargetRuleKind.NAL1:
                        return TEarpiece.None;


                    case TargetRuleKind.NAL2:

                        if (nalNl2InputParams.NalNl2Earpiece == NalNl2Earpiece.SoundTube)
                            return TEarpiece.SoundTube;
                        else if (nalNl2InputParams.NalNl2Earpiece == NalNl2Earpiece.InsertEarLarge)
                            return TEarpiece.InsertEarLarge;
                        break;

                    case TargetRuleKind.PUPIL:
                        return TEarpiece.None;
                    case TargetRuleKind.Target5:

                        return TEarpiece.None;
                    case TargetRuleKind.Custom:
                        // Custom's SoundChord option is reported as InsertEarLarge; any other
                        // Custom earpiece value breaks out to None.
                        if (customInputParams.CustomEarpiece == CustomEarpiece.SoundTube)
                            return TEarpiece.SoundTube;
                        else if (customInputParams.CustomEarpiece == CustomEarpiece.SoundChord)
                            return TEarpiece.InsertEarLarge;
                        break;
                }
                // Shared fallback for every case that breaks out of the switch and for any rule
                // without a case.
                return TEarpiece.None;
            }
        }

        /// <summary>
        /// This property gets the current transducer
        /// </summary>
        [Browsable(false)]
        [XmlElement(Order = 80)]
        public DslTransducer CurrentTransducer
        {
            get
            {
                // Unlike CommonTransducer, this keeps the two insert variants apart and, for DSL5,
                // Manual and Custom, also passes through Bc50Bc100 and Ear5, expressing each
                // rule's choice in the DslTransducer enum; every unmatched value becomes Tdh.
                switch (TargetRule.Rule)
                {
                    case TargetRuleKind.Target5:

                        // Dsl4's Tdh41TDH50 value is reported as plain Tdh, the same result as any
                        // unlisted Dsl4 value.
                        if (Dsl4Transducer == Dsl4Transducer.InsertHa1)
                            return DslTransducer.InsertHa1;
                        else if (Dsl4Transducer == Dsl4Transducer.InsertHa2)
                            return DslTransducer.InsertHa2;
                        else if (Dsl4Transducer == Dsl4Transducer.Tdh41TDH50)
                            return DslTransducer.Tdh;
                        else if (Dsl4Transducer == Dsl4Transducer.Ls0)
                            return DslTransducer.Ls0;
                        else if (Dsl4Transducer == Dsl4Transducer.Ls45)
                            return DslTransducer.Ls45;
                        else if (Dsl4Transducer == Dsl4Transducer.Ls90)
                            return DslTransducer.Ls90;
                        else
                            return DslTransducer.Tdh;

                    case TargetRuleKind.DSL5:
                    case TargetRuleKind.Manual:

                        // For DSL5 and Manual a listed value is returned as it is; any other value
                        // becomes Tdh.
                        if (DslTransducer == DslTransducer.InsertHa1)
                            return DslTransducer.InsertHa1;
                        else if (DslTransducer == DslTransducer.InsertHa2)
                            return DslTransducer.InsertHa2;
                        else if (DslTransducer == DslTransducer.Tdh)
                            return DslTransducer.Tdh;
                        else if (DslTransducer == DslTransducer.Ls0)
                            return DslTransducer.Ls0;
                        else if (DslTransducer == DslTransducer.Ls45)
                            return DslTransducer.Ls45;
                        else if (DslTransducer == DslTransducer.Ls90)
                            return DslTransducer.Ls90;
                        else if (DslTransducer == DslTransducer.Bc50Bc100)
                            return DslTransducer.Bc50Bc100;
                        else if (DslTransducer == DslTransducer.Ear5)
                            return DslTransducer.Ear5;
                        else
                            return DslTransducer.Tdh;

                    case TargetRuleKind.NAL1:
                        if (NalNl1Transducer == NalNl1Transducer.InsertHa1)
                            return DslTransducer.InsertHa1;
                        else if (NalNl1Transducer == NalNl1Transducer.InsertHa2)
                            return DslTransducer.InsertHa2;
                        else if (NalNl1Transducer == NalNl1Transducer.LsCcIec)
                        {
                            // Same orientation rule as CommonTransducer: SideAngle45 gives Ls45,
                            // any other orientation Ls0.
                            if (NalNl1Orientation == NalNl1Orientation.SideAngle45)
                                return DslTransducer.Ls45;
                            else
                                return DslTransducer.Ls0;
                        }
                        else if (NalNl1Transducer == NalNl1Transducer.Tdh)
                            return DslTransducer.Tdh;
                        else
                            return DslTransducer.Tdh;

                    case TargetRuleKind.NAL2:

                        if (NalNl2Transducer == NalNl2Transducer.InsertHa1)
                            return DslTransducer.InsertHa1;
                        else if (NalNl2Transducer == NalNl2Transducer.InsertHa2)
                            return DslTransducer.InsertHa2;
                        else if (NalNl2Transducer == NalNl2Transducer.LsCcIec)
                        {
                            // NAL2 follows the same loudspeaker orientation rule as NAL1.
                            if (NalNl2Orientation == NalNl2Orientation.SideAngle45)
                                return DslTransducer.Ls45;
                            else
                                return DslTransducer.Ls0;
                        }
                        else if (NalNl2Transducer == NalNl2Transducer.Tdh)
                            return DslTransducer.Tdh;
                        else
                            return DslTransducer.Tdh;
                    case TargetRuleKind.Custom:

                        // Reads the Custom parameter object directly; a value outside the seven
                        // tested members defaults to Tdh.
                        if (customInputParams.CustomTransducer == CustomTransducer.InsertHa1)
                            return DslTransducer.InsertHa1;
                        else if (customInputParams.CustomTransducer == CustomTransducer.InsertHa2)
                            return DslTransducer.InsertHa2;
                        else if (customInputParams.CustomTransducer == CustomTransducer.Ls0)
                            return DslTransducer.Ls0;
                        else if (customInputParams.CustomTransducer == CustomTransducer.Ls45)
                            return DslTransducer.Ls45;
                        else if (customInputParams.CustomTransducer == CustomTransducer.Ls90)
                            return DslTransducer.Ls90;
                        else if (customInputParams.CustomTransducer == CustomTransducer.Bc50Bc100)
                            return DslTransducer.Bc50Bc100;
                        else if (customInputParams.CustomTransducer == CustomTransducer.Ear5)
                            return DslTransducer.Ear5;
                        else
                            return DslTransducer.Tdh;

                    // PUPIL and any rule without a case report Tdh.
                    default:
                        return DslTransducer.Tdh;
                }
            }
        }

        /// <summary>
        /// This method checks if HI type is BTE
        /// </summary>
        /// <returns>True if HI type is BTE,false otherwise</returns>
        public bool IsHITypeBTE()
        {
            // Checks the hearing-aid type stored for the active rule; each case returns true only
            // for that rule's BTE value and otherwise breaks out to false.
            switch (TargetRule.Rule)
            {
                case TargetRuleKind.Target5:
                    if (Dsl4HearingAidType == Dsl4HearingAidType.BTE)
                        return true;
                    break;
                case TargetRuleKind.DSL5:
                case TargetRuleKind.Manual:
                    if (dslInputParams.DslHearingAidType == DslHearingAidType.BTE)
                        return true;
                    break;
                case TargetRuleKind.NAL1:
                    if (nalNl1InputParams.NalNl1HearingAidType == NalNl1HearingAidType.BTE)
                        return true;
                    break;
                case TargetRuleKind.NAL2:
                    if (nalNl2InputParams.NalNl2HearingAidType == NalNl2HearingAidType.BTE)
                        return true;
                    break;
                case TargetRuleKind.Custom:
                    if (customInputParams.CustomHearingAidType == CustomHearingAidType.BTE)
                        return true;
                    break;
                // PUPIL has no case here, so it and any unlisted rule are judged by the DSL5
                // parameter block.
                default:
                    if (dslInputParams.DslHearingAidType == DslHearingAidType.BTE)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Provides a deep copy of the settings
        /// </summary>
        /// <returns>Deep copy cloned object</returns>
        public override object Clone()
        {
            // Passes this instance to the base class's generic Clone with FittingDetailsSettings
            // as the type argument.
            return base.Clone<FittingDetailsSettings>(this);
        }

        #region Public Propeties
        /// <summary>
        /// XmlIgnore keeps these per-rule blocks out of this class's XML output, and
        /// Browsable(false) hides them from property grids.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl4 Dsl4InputParams
        {
            get { return dsl4InputParams; }
            // The setter copies the incoming object into the existing backing object through
            // Initialize instead of reassigning the field, so the backing object keeps its
            // identity.
            set { dsl4InputParams.Initialize(value); }
        }

        [Browsable(false)]
        [XmlIgnore]
        public BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl DslInputParams
        {
            get { return dslInputParams; }
            // Same Initialize pattern as Dsl4InputParams; this block also feeds the Manual rule's
            // mappings above.
            set { dslInputParams.Initialize(value); }
        }

        [Browsable(false)]
        [XmlIgnore]
        public BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl1 NalNl1InputParams
        {
            get { return nalNl1InputParams; }
            // Same Initialize pattern; the NAL1 mappings above read through this block.
            set { nalNl1InputParams.Initialize(value); }
        }

        [Browsable(false)]
        [XmlIgnore]
        public BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2 NalNl2InputParams
        {
            get { return nalNl2InputParams; }
            // Same Initialize pattern; the NAL2 coupler, earpiece and BTE checks read through this
            // block.
            set { nalNl2InputParams.Initialize(value); }
        }

        [Browsable(false)]
        [XmlIgnore]
        public BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsManual ManualInputParams
        {
            get { return manualInputParams; }
            // Same Initialize pattern; ClearManualTargets acts on this block.
            set { manualInputParams.Initialize(value); }
        }

        [Browsable(false)]
        [XmlIgnore]
        public BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsCustom CustomInputParams
        {
            get { return customInputParams; }
            // Same Initialize pattern; the Custom mappings above read through this block.
            set { customInputParams.Initialize(value); }
        }
        #endregion Public Propeties
    }

    #region Properties Visibility Classes

    /// <summary>
    /// Each visibility class is queried through IPropertyVisibility.Visible and reads only static
    /// fields, so its answer is the same for every instance and changes as soon as staticRule or
    /// staticFittingMode is updated.
    /// </summary>
    public class VisibleWithNalNl1 : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return (FittingDetailsSettings.staticRule.Rule == TargetRule.NAL1);
            }
        }
    }

    public class VisibleWithDSL5 : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return (FittingDetailsSettings.staticRule.Rule == TargetRule.DSL5);
            }
        }
    }

    public class VisibleWithDSL4 : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // Target5 is the rule backed by the Dsl4 fields, so DSL4 properties are shown only
                // while it is the static rule.
                return (FittingDetailsSettings.staticRule.Rule == TargetRule.Target5);
            }
        }
    }

    public class VisibleWithNalNl2 : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return FittingDetailsSettings.staticRule.Rule == TargetRule.NAL2;
            }
        }
    }

    public class VisibleWithManual : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                return FittingDetailsSettings.staticRule.Rule == TargetRule.Manual;
            }
        }
    }

    public class VisibleWithCoupler : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // Depends on the shared fitting mode, not on the target rule.
                return FittingDetailsSettings.staticFittingMode == FittingMode.Coupler;
            }
        }
    }

    public class VisibleWithRealEar : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // Visible while the static fitting mode is RealEar, its starting value.
                return FittingDetailsSettings.staticFittingMode == FittingMode.RealEar;
            }
        }
    }

    public class VisibleWithCustom : IPropertyVisibility
    {
        public bool Visible
        {
            get
            {
                // Shows Custom properties only while Custom is the static rule.
                return FittingDetailsSettings.staticRule.Rule == TargetRule.Custom;
            }
        }
    }
    #endregion Properties Visible and ReadOnly Classes
}
