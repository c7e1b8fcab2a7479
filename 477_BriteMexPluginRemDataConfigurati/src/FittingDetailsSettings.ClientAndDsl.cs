/*
 * Holds the client and prescription-input settings for a fitting, and picks the default applied
 * RECD for the active target rule. Most setters go through SetAndNotify with a notification ID, so
 * the new value is stored and announced through one shared path. The DSL properties have no
 * backing fields here. They read and write dslInputParams directly. A gender change is copied into
 * the DSL, NAL-NL1, NAL-NL2 and custom input parameter sets. ShouldSerializeAppliedRecd and
 * ResetAppliedRecd follow the ShouldSerialize/Reset naming pattern that XmlSerializer and designer
 * tooling look for.
 */
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Utility;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using System.Xml.Serialization;
using TargetRuleKind = BriteMex.Plugin.Rem.DataTypes.TargetRule;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public partial class FittingDetailsSettings : RemBaseOptions<MeasurementSettingsNotificationID>, IFittingDetailsCommon
    {
        /// <summary>
        /// Gives the applied RECD default for the rule in TargetRule, which is a different source
        /// from the staticRule that ShouldSerializeAppliedRecd and ResetAppliedRecd read.
        /// </summary>
        private AppliedRecdType AppliedRecdDefault
        {
            get
            {
                // Rules without their own case fall through to the PredictedDsl default. These
                // include DSL5 and BoysTown, so a BoysTown rule gets the same default as DSL5.
                switch (TargetRule.Rule)
                {
                    case TargetRuleKind.SsplDsl50:
                        return appliedRecdDSL4Default; 
                    case TargetRuleKind.NAL1:
                        return appliedRecdNL1Default;
                    case TargetRuleKind.NAL2:
                        return appliedRecdNL2Default;
                    case TargetRuleKind.Custom:
                        return appliedRecdCustomDefault;
                    default:
                        return appliedRecdDSL5Default;
                }
            }
        }

        /// <summary>
        /// Each default getter builds a new AppliedRecdType on every read, so a caller comparing
        /// against a default has to use Equals rather than reference identity.
        /// </summary>
        private AppliedRecdType appliedRecdNL1Default
        {
            get
            {
                return new AppliedRecdType(TAppliedRecd.PredictedNalNl1);
            }
        }

        private AppliedRecdType appliedRecdNL2Default
        {
            get
            {
                return new AppliedRecdType(TAppliedRecd.PredictedNalNl2);
            }
        }

        private AppliedRecdType appliedRecdDSL4Default
        {
            get
            {
                return new AppliedRecdType(TAppliedRecd.DSL4_0_MAX);
            }
        }

        private AppliedRecdType appliedRecdDSL5Default
        {
            get
            {
                return new AppliedRecdType(TAppliedRecd.PredictedDsl);
            }
        }

        private AppliedRecdType appliedRecdCustomDefault
        {
            get
            {
                return new AppliedRecdType(TAppliedRecd.CUSTOM_MAX);
            }
        }

        /// <summary>
        /// Returns true only when appliedRecd differs from the default for staticRule, so a value
        /// equal to the rule's default is left out of the XML output.
        /// </summary>
        public bool ShouldSerializeAppliedRecd()
        {
            switch (staticRule.Rule)
            {
                case TargetRuleKind.DSL5:
                    return !appliedRecd.Equals(appliedRecdDSL5Default);
                case TargetRuleKind.NAL1:
                    return !appliedRecd.Equals(appliedRecdNL1Default);
                case TargetRuleKind.NAL2:
                    return !appliedRecd.Equals(appliedRecdNL2Default);
                case TargetRuleKind.SsplDsl50:
                    return !appliedRecd.Equals(appliedRecdDSL4Default);
                case TargetRuleKind.Custom:
                    return !appliedRecd.Equals(appliedRecdCustomDefault);
                // BoysTown always returns false, so appliedRecd is never written for that rule,
                // whatever its value.
                case TargetRuleKind.BoysTown:
                    return false;
                default:
                    return !appliedRecd.Equals(appliedRecdDSL5Default);
            }
        }

        /// <summary>
        /// Restores appliedRecd to the default for staticRule. For every rule except BoysTown, this
        /// is the same value that ShouldSerializeAppliedRecd compares against.
        /// </summary>
        public void ResetAppliedRecd()
        {
            switch (staticRule.Rule)
            {
                // BoysTown shares the DSL5 default here, which matches the default branch of
                // AppliedRecdDefault.
                case TargetRuleKind.DSL5:
                case TargetRuleKind.BoysTown:
                    appliedRecd = appliedRecdDSL5Default;
                    break;
                case TargetRuleKind.NAL1:
                    appliedRecd = appliedRecdNL1Default;
                    break;
                case TargetRuleKind.NAL2:
                    appliedRecd = appliedRecdNL2Default;
                    break;
                case TargetRuleKind.SsplDsl50:
                    appliedRecd = appliedRecdDSL4Default;
                    break;
                case TargetRuleKind.Custom:
                    appliedRecd = appliedRecdCustomDefault;
                    break;
                default:
                    appliedRecd = appliedRecdDSL5Default;
                    break;
            }
        }

        /// <summary>
        /// XmlSerializer leaves out a member whose value equals its DefaultValue, so
        /// FITTING_MODE_SUMMARY is not written. The XmlElement Order values on this class run from
        /// 4 to 19 and fix the element sequence in the output.
        /// </summary>
        [GlobalizedProperty("FittingMode", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [DefaultValue(FittingMode.FITTING_MODE_SUMMARY)]
        [XmlElement(Order = 4)]
        [Browsable(false)]
        public FittingMode FittingMode
        {
            get { return fittingMode; }
            set
            {
                // The change test has to run before SetAndNotify, because SetAndNotify overwrites
                // fittingMode and the comparison would then always see equal values.
                var refresh = fittingMode != value;
                // staticFittingMode is updated on every assignment, even when the value is
                // unchanged, so it always mirrors the last value set.
                staticFittingMode = value;
                SetAndNotify(ref fittingMode, value, MeasurementSettingsNotificationID.FittingMode);
                // RefreshEarState is raised only on a real change and only when it has
                // subscribers. Setting SUMMARY while already in SUMMARY raises nothing.
                if (refresh && RefreshEarState != null)
                {
                    RefreshEarState(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gives access to the birth date value.
        /// </summary>
        /// <remarks>
        /// Current/correct design is that the BirthDate property is NOT serialized - it only exists, as part of a user experience. It plays no part in any domain logic and if part of the state storage, it would only serve to cause additional risk of data corruption in state storage. It may, however, be beneficial to still get serialized as part of a session object for the state storage in the future.
        /// </remarks>
        [Browsable(false)]
        [XmlIgnore]
        public DateTime BirthDate
        {
            // Both the getter and the setter pass through ValidatedBirthDate, so a value read back
            // has been validated even if the field was filled by some other route.
            get { return ValidatedBirthDate(birthDate); }
            set
            {
                var birthDateValue = ValidatedBirthDate(value);
                SetAndNotify(ref birthDate, birthDateValue, MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        [GlobalizedProperty("Gender", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithNalNl2))]
        [DefaultValue(Gender.UNKNOWN)]
        [XmlIgnore]
        [XmlElement(Order = 5)]
        [Browsable(false)]
        public Gender ClientGender
        {
            get { return clientGender; }
            set
            {
                // Once InitializedGender is known, any different value is refused: a warning is
                // shown and nothing is changed. With InitializedGender set to a known value,
                // setting UNKNOWN is also refused.
                if (InitializedGender != Gender.UNKNOWN && value != InitializedGender)
                {
                    ExceptionHandler.ShowWarningDialog(string.Format(StringResource.strGenderError), MessageBoxButtons.OK);
                    return;
                }

                // clientGender keeps the Gender enum value, while the four rule parameter sets
                // below receive it converted by ToFittingDetailsGender.
                SetAndNotify(ref clientGender, value, MeasurementSettingsNotificationID.FittingDetails);
                // The gender is written to all four rule parameter sets, so switching target rule
                // later finds the same gender already in place. The getter/setter lambdas let
                // SetAndNotify compare and write a property on a nested object.
                SetAndNotify(() => dslInputParams.DslGender,
                             x => { dslInputParams.DslGender = x; },
                             FittingDetailsTypeConverter.ToFittingDetailsGender(value),
                             MeasurementSettingsNotificationID.FittingDetails);
                SetAndNotify(() => nalNl1InputParams.NalNl1Gender,
                             x => { nalNl1InputParams.NalNl1Gender = x; },
                             FittingDetailsTypeConverter.ToFittingDetailsGender(value),
                             MeasurementSettingsNotificationID.FittingDetails);
                SetAndNotify(() => nalNl2InputParams.NalNl2Gender,
                             x => { nalNl2InputParams.NalNl2Gender = x; },
                             FittingDetailsTypeConverter.ToFittingDetailsGender(value),
                             MeasurementSettingsNotificationID.FittingDetails);
                SetAndNotify(() => customInputParams.CustomGender,
                             x => { customInputParams.CustomGender = x; },
                             FittingDetailsTypeConverter.ToFittingDetailsGender(value),
                             MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        [Browsable(false)]
        [DefaultValue(ClientType.UNKNOWN)]
        [XmlElement(Order = 6)]
        public ClientType UsedClientType
        {
            get { return clientType; }
            set { SetAndNotify(ref clientType, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        [GlobalizedProperty("VentingType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(DslVentingType.VENTINGTYPE_CLOSED)]
        [Browsable(false)]
        [XmlElement(Order = 7)]
        public DslVentingType DslVentingType
        {
            // The DSL properties from here to the end keep no state on this class. Each getter
            // returns the dslInputParams value and each setter writes it back through
            // SetAndNotify, so dslInputParams must be non-null before any of them is used.
            get { return dslInputParams.DslVentingType; }
            set { SetAndNotify(() => dslInputParams.DslVentingType, x => { dslInputParams.DslVentingType = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        [GlobalizedProperty("Amplification", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(Aurality.BINAURAL)]
        [Browsable(false)]
        [XmlElement(Order = 8)]
        public Aurality DslAmplification
        {
            get { return dslInputParams.DslAmplification; }
            set { SetAndNotify(() => dslInputParams.DslAmplification, x => { dslInputParams.DslAmplification = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        [GlobalizedProperty("Transducer", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(DslTransducer.INSERT_PHONE)]
        [XmlIgnore]
        [Browsable(false)]
        [XmlElement(Order = 9)]
        public DslTransducer DslTransducer
        {
            get { return dslInputParams.DslTransducer; }
            set { SetAndNotify(() => dslInputParams.DslTransducer, x => { dslInputParams.DslTransducer = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        [GlobalizedProperty("HearingAidType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(DslHearingAidType.HEARING_AID_TYPE_CIC2)]
        [Browsable(false)]
        [XmlElement(Order = 10)]
        public DslHearingAidType DslHearingAidType
        {
            get { return dslInputParams.DslHearingAidType; }
            set { SetAndNotify(() => dslInputParams.DslHearingAidType, x => { dslInputParams.DslHearingAidType = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        
        /// <summary>
        /// YesNoConverter controls how the boolean is shown as text. The stored value stays a plain
        /// bool in dslInputParams.DslBoneConduction.
        /// </summary>
        [GlobalizedProperty("UseBoneConduction", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(false)]
        [Browsable(false)]
        [XmlElement(Order = 11)]
        public bool DslUseBoneConduction
        {
            get { return dslInputParams.DslBoneConduction; }
            set { SetAndNotify(() => dslInputParams.DslBoneConduction, x => { dslInputParams.DslBoneConduction = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        [GlobalizedProperty("ReugOrientation", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(DslReugOrientation.ORIENTATION_VERTICAL)]
        [Browsable(false)]
        [XmlElement(Order = 12)]
        public DslReugOrientation DslReugOrientation
        {
            get { return dslInputParams.DslOrientation; }
            set { SetAndNotify(() => dslInputParams.DslOrientation, x => { dslInputParams.DslOrientation = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }
        
        [Browsable(false)]
        [DefaultValue(ReferencePosition.TYMP_MEMBRANE)]
        [XmlElement(Order = 13)]
        public ReferencePosition DslReferencePosition
        {
            get { return dslInputParams.DslReferencePosition; }
            set { SetAndNotify(() => dslInputParams.DslReferencePosition, x => { dslInputParams.DslReferencePosition = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        [GlobalizedProperty("ProgramType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(DslProgramType.PROGRAMTYPE_OMNI)]
        [Browsable(false)]
        [XmlElement(Order = 14)]
        public DslProgramType DslProgramType
        {
            get { return dslInputParams.DslProgramType; }
            set { SetAndNotify(() => dslInputParams.DslProgramType, x => { dslInputParams.DslProgramType = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }
        
        [GlobalizedProperty("NumberOfChannels", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(17)]
        [Browsable(false)]
        [XmlElement(Order = 15)]
        public int DslNumberOfChannels
        {
            get { return dslInputParams.DslNumberOfChannels; }
            set
            {
                // Allowed channel counts are 1 to 17 inclusive, and the upper bound matches the
                // DefaultValue of 17.
                uint minChannels = 1;
                uint maxChannels = 17;
                // Comparing the int value with a uint widens both to long, so negative input is
                // caught by the lower bound. For example, -1 and 0 are below 1 and 18 is above 17,
                // so all three are refused, while 1 through 17 pass.
                if (value > (uint)maxChannels || value < (uint)minChannels)
                {
                    // The warning message is formatted with the limits 1 and 17, and the early
                    // return keeps the previous channel count.
                    ExceptionHandler.ShowWarningDialog(string.Format(StringResource.strNoChannelsError, minChannels, maxChannels), MessageBoxButtons.OK);
                    return;
                }
                SetAndNotify(() => dslInputParams.DslNumberOfChannels, x => { dslInputParams.DslNumberOfChannels = x; }, value, MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        [GlobalizedProperty("RecdType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(DslRecdType.TYPE_REFERENCE_AID)]
        [Browsable(false)]
        [XmlElement(Order = 16)]
        public DslRecdType DslRecdType
        {
            get { return dslInputParams.DslRecdType; }
            set { SetAndNotify(() => dslInputParams.DslRecdType, x => { dslInputParams.DslRecdType = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        [GlobalizedProperty("CompressionType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(CompressionType.COMPRESSION_TIKON)]
        [Browsable(false)]
        [XmlElement(Order = 17)]
        public CompressionType DslCompressionType
        {
            get { return dslInputParams.DslCompressionType; }
            set { SetAndNotify(() => dslInputParams.DslCompressionType, x => { dslInputParams.DslCompressionType = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

       /// <summary>
       /// Unlike the neighbouring DSL settings, this property has no PropertyVisible attribute, so
       /// it is not tied to the DSL5 visibility rule.
       /// </summary>
       [GlobalizedProperty("AppliedRedd", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [DefaultValue(AppliedRedd.REDD_NONE)]
        [XmlElement(Order = 18)]
        public AppliedRedd DslAppliedRedd
        {
            get { return dslInputParams.DslAppliedRedd; }
            set { SetAndNotify(() => dslInputParams.DslAppliedRedd, x => { dslInputParams.DslAppliedRedd = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }

        /// <summary>
        /// AppliedUCLEnumConverter controls how the enum value is converted for display, and the
        /// stored value in dslInputParams stays the raw AppliedUcl.
        /// </summary>
        [GlobalizedProperty("AppliedUcl", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(AppliedUcl.UCL_HIHG)]
        [TypeConverter(typeof(AppliedUCLEnumConverter))]
        [Browsable(false)]
        [XmlElement(Order = 19)]
        public AppliedUcl DslAppliedUcl
        {
            get { return dslInputParams.DslAppliedUcl; }
            set { SetAndNotify(() => dslInputParams.DslAppliedUcl, x => { dslInputParams.DslAppliedUcl = x; }, value, MeasurementSettingsNotificationID.FittingDetails); }
        }
    }
}
