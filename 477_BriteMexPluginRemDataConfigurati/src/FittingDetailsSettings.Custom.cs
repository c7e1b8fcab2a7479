/*
 * Exposes fitting-detail measurement options as flat properties of the settings object, each
 * reading and writing either a private field or a member of one of three parameter holders:
 * dsl4InputParams, manualInputParams or customInputParams. Setters write through SetAndNotify with
 * the FittingDetails notification ID. They pass a field by ref, or a getter and setter pair when
 * the value lives on a nested object. Attributes supply the localized name from the
 * MeasurementOptions table, the default and the XML element order, and most also name a visibility
 * rule and hide the property from the standard browser. Three setters add logic: the channel count
 * is range-checked, the birth date is validated and mirrored into BirthDate, and an internal date
 * of birth derives client types from age.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public partial class FittingDetailsSettings : RemBaseOptions<MeasurementSettingsNotificationID>, IFittingDetailsCommon
    {
        #region MeasurementOptions Properties

        /// <summary>
        /// Reads and writes straight through to dsl4InputParams, so this object keeps no copy of
        /// the value. The lambda form of SetAndNotify is needed because C# cannot pass a property
        /// of a nested object by ref.
        /// </summary>
        [GlobalizedProperty("IDRType", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(Dsl4IDRType)), PropertyVisible(typeof(VisibleWithDSL4)), XmlElement(Order = 75), Browsable(false)]
        public Dsl4IDRType Dsl4IDRType
        {
            get =>
                dsl4InputParams.Dsl4IDRType;
            set =>
                SetAndNotify(() => dsl4InputParams.Dsl4IDRType,
                             x2 => dsl4InputParams.Dsl4IDRType = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// Same pass-through pattern as Dsl4IDRType. XmlElement Order 76 fixes where this element
        /// sits among the others when XmlSerializer writes the settings.
        /// </summary>
        [GlobalizedProperty("CompressionThreshold", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(Dsl4HICompressionThreshold)), PropertyVisible(typeof(VisibleWithDSL4)), XmlElement(Order = 76), Browsable(false)]
        public Dsl4HICompressionThreshold Dsl4HICompressionThreshold
        {
            get =>
                dsl4InputParams.Dsl4HICompressionThreshold;
            set =>
                SetAndNotify(() => dsl4InputParams.Dsl4HICompressionThreshold,
                             x2 => dsl4InputParams.Dsl4HICompressionThreshold = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// Backed by the private useOpenRemCalibration field, so the ref overload of SetAndNotify
        /// applies. With DefaultValue(false), XmlSerializer omits the element while the value is
        /// false.
        /// </summary>
        [GlobalizedProperty("UseOpenRemCalibration", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        TypeConverter(typeof(YesNoConverter)), DefaultValue(false), PropertyVisible(typeof(VisibleWithRealEar)), XmlElement(Order = 77), Browsable(false)]
        public bool UseOpenRemCalibration
        {
            get => useOpenRemCalibration;
            set => SetAndNotify(ref useOpenRemCalibration, value, MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// XmlIgnore makes XmlSerializer skip this property even though an element order is given.
        /// Unlike its neighbours it carries no Browsable(false).
        /// </summary>
        [GlobalizedProperty("UseStoredEQ", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        TypeConverter(typeof(YesNoConverter)), DefaultValue(false), PropertyVisible(typeof(VisibleWithCoupler)), XmlElement(Order = 82), XmlIgnore]
        public bool UseStoredEQ
        {
            get => useOpenRemCalibration;

            set => SetAndNotify(ref useOpenRemCalibration, value, MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// Carries no PropertyVisible rule, unlike the mode-specific options around it, and is
        /// backed by its own private field.
        /// </summary>
        [GlobalizedProperty("ShowFittingDetailsForEachNewClient", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        TypeConverter(typeof(YesNoConverter)), DefaultValue(false), XmlElement(Order = 78), Browsable(false)]
        public bool ShowFittingDetailsForEachNewClient
        {
            get => showFittingDetailsForEachNewClient;
            set => SetAndNotify(ref showFittingDetailsForEachNewClient, value, MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// The globalized key ReugOrientation, the property name and the inner member
        /// Dsl4Orientation all differ. Because XmlElement gives no name, the serialized element is
        /// named after the property, Dsl4ROrientation.
        /// </summary>
        [GlobalizedProperty("ReugOrientation", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(Dsl4Orientation)), PropertyVisible(typeof(VisibleWithDSL4)), XmlElement(Order = 81), Browsable(false)]
        public Dsl4Orientation Dsl4ROrientation
        {
            get =>
                dsl4InputParams.Dsl4Orientation;
            set =>
                SetAndNotify(() => dsl4InputParams.Dsl4Orientation,
                             x2 => dsl4InputParams.Dsl4Orientation = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// Internal, with no attributes, so XmlSerializer never touches it. A non-null date is
        /// stored and then three client types are re-derived from age: 216 months (18 years) splits
        /// Adult from Child for the DSL and custom types, and 180 months (15 years) splits Elderly
        /// from Young for NAL-NL2.
        /// </summary>
        internal DateTime? GenuineDateOfBirth
        {
            get => genuineDateOfBirth;
            set
            {
                genuineDateOfBirth = value;
                // A null clears the stored date but returns early, so the previously derived
                // client types stay as they were rather than being reset.
                if (value == null)
                    return;

                // Age is measured against the local clock at the moment of the set, so the result
                // is not refreshed later as time passes. Example: for a client aged 16, birth plus
                // 216 months is still in the future, giving Child, while birth plus 180 months has
                // already passed, giving NalNl2ClientType.Elderly.
                DslClientType = value.Value.AddMonths(216) <= DateTime.Now ? ClientType.Adult : ClientType.Child;
                // Assigns through the CustomClientType setter, so the value lands in
                // customInputParams via SetAndNotify exactly as a user edit would.
                CustomClientType = value.Value.AddMonths(216) <= DateTime.Now ? ClientType.Adult : ClientType.Child;
                NalNl2ClientType = value.Value.AddMonths(180) <= DateTime.Now ? NalNl2ClientType.Elderly : NalNl2ClientType.Young;
            }
        }

        /// <summary>
        /// Forwards to manualInputParams, and OpenEar is the default that XmlSerializer omits.
        /// Order 39 is far below the other options here, so this element is written earlier in the
        /// serialized sequence.
        /// </summary>
        [GlobalizedProperty("HearingAidType", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(ManualHearingAidType.OpenEar), PropertyVisible(typeof(VisibleWithManual)), XmlElement(Order = 39), Browsable(false)]
        public ManualHearingAidType ManualHearingAidType
        {
            get =>
                manualInputParams.ManualHearingAidType;
            set =>
                SetAndNotify(() => manualInputParams.ManualHearingAidType,
                             x2 => manualInputParams.ManualHearingAidType = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        #endregion

        #region CustomMeasurementOptions Properties

        /// <summary>
        /// The custom options start here. Each one forwards its get and set to a member of
        /// customInputParams, which makes that object the single store for them.
        /// </summary>
        [GlobalizedProperty("VentingType", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(CustomVentingType)), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 84), Browsable(false)]
        public CustomVentingType CustomVentingType
        {
            get =>
                customInputParams.CustomVentingType;
            set =>
                SetAndNotify(() => customInputParams.CustomVentingType,
                             x2 => customInputParams.CustomVentingType = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        [GlobalizedProperty("Amplification", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(Aurality.Moderate), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 85), Browsable(false)]
        public Aurality CustomAmplification
        {
            get =>
                customInputParams.CustomAmplification;
            set =>
                SetAndNotify(() => customInputParams.CustomAmplification,
                             x2 => customInputParams.CustomAmplification = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        [GlobalizedProperty("Transducer", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(CustomTransducer)), PropertyVisible(typeof(VisibleWithCustom)), XmlIgnore, XmlElement(Order = 86), Browsable(false)]
        public CustomTransducer CustomTransducer
        {
            get =>
                customInputParams.CustomTransducer;
            set =>
                SetAndNotify(() => customInputParams.CustomTransducer,
                             x2 => customInputParams.CustomTransducer = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// Shares the globalized key HearingAidType with ManualHearingAidType, but uses a different
        /// enum and a different store: customInputParams instead of manualInputParams.
        /// </summary>
        [GlobalizedProperty("HearingAidType", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(CustomHearingAidType)), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 87), Browsable(false)]
        public CustomHearingAidType CustomHearingAidType
        {
            get =>
                customInputParams.CustomHearingAidType;
            set =>
                SetAndNotify(() => customInputParams.CustomHearingAidType,
                             x2 => customInputParams.CustomHearingAidType = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// The property name CustomUseBoneConduction maps onto
        /// customInputParams.CustomBoneConduction. Renaming either side means updating both
        /// lambdas.
        /// </summary>
        [GlobalizedProperty("UseBoneConduction", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        TypeConverter(typeof(YesNoConverter)), DefaultValue(false), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 88), Browsable(false)]
        public bool CustomUseBoneConduction
        {
            get =>
                customInputParams.CustomBoneConduction;
            set =>
                SetAndNotify(() => customInputParams.CustomBoneConduction,
                             x2 => customInputParams.CustomBoneConduction = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// Shares the globalized key ReugOrientation with Dsl4ROrientation but keeps a separate
        /// value of a different enum, so the DSL and custom modes hold independent orientations.
        /// </summary>
        [GlobalizedProperty("ReugOrientation", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(CustomReugOrientation)), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 89), Browsable(false)]
        public CustomReugOrientation CustomReugOrientation
        {
            get =>
                customInputParams.CustomOrientation;
            set =>
                SetAndNotify(() => customInputParams.CustomOrientation,
                             x2 => customInputParams.CustomOrientation = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        [GlobalizedProperty("ProgramType", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(CustomProgramType)), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 91), Browsable(false)]
        public CustomProgramType CustomProgramType
        {
            get =>
                customInputParams.CustomProgramType;
            set =>
                SetAndNotify(() => customInputParams.CustomProgramType,
                             x2 => customInputParams.CustomProgramType = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// The valid range is 1 to 17 inclusive. The default of 17 sits exactly at the upper bound.
        /// </summary>
        [GlobalizedProperty("NumberOfChannels", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(17), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 92), Browsable(false)]
        public int CustomNumberOfChannels
        {
            get => customInputParams.CustomNumberOfChannels;
            set
            {
                const int minimum = 1;
                const int maximum = 17;
                // A value such as 0 or 18 shows a warning and returns before SetAndNotify, so the
                // stored count stays unchanged. The dialog appears for any caller of the setter,
                // including XmlSerializer when it reads a stored count outside the range.
                if (value > maximum || value < minimum)
                {
                    // strNoChannelsError receives minimum and maximum as format arguments 0 and 1.
                    ExceptionHandler.ShowWarningDialog(
                        string.Format(StringResource.strNoChannelsError, minimum, maximum), MessageBoxButtons.OK);
                    return;
                }

                SetAndNotify(() => customInputParams.CustomNumberOfChannels,
                             x => customInputParams.CustomNumberOfChannels = x,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        [GlobalizedProperty("CouplerAdapter", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(CustomCouplerAdapter.ReNCoupGlbblck), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 93), Browsable(false)]
        public CustomCouplerAdapter CustomCouplerAdapter
        {
            get =>
                customInputParams.CustomCouplerAdapter;
            set =>
                SetAndNotify(() => customInputParams.CustomCouplerAdapter,
                             x2 => customInputParams.CustomCouplerAdapter = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        [GlobalizedProperty("Earpiece", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(default(CustomEarpiece)), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 94), Browsable(false)]
        public CustomEarpiece CustomEarpiece
        {
            get =>
                customInputParams.CustomEarpiece;
            set =>
                SetAndNotify(() => customInputParams.CustomEarpiece,
                             x2 => customInputParams.CustomEarpiece = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        [GlobalizedProperty("CompressionType", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(CompressionType.Nonlinear), PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 95), Browsable(false)]
        public CompressionType CustomCompressionType
        {
            get =>
                customInputParams.CustomCompressionType;
            set =>
                SetAndNotify(() => customInputParams.CustomCompressionType,
                             x2 => customInputParams.CustomCompressionType = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// The only custom option without a PropertyVisible rule.
        /// </summary>
        [GlobalizedProperty("AppliedRedd", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        Browsable(false),
        DefaultValue(AppliedRedd.None), XmlElement(Order = 96)]
        public AppliedRedd CustomAppliedRedd
        {
            get =>
                customInputParams.CustomAppliedRedd;
            set =>
                SetAndNotify(() => customInputParams.CustomAppliedRedd,
                             x2 => customInputParams.CustomAppliedRedd = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// AppliedUCLEnumConverter controls how the enum is converted to and from text for display
        /// and editing.
        /// </summary>
        [GlobalizedProperty("AppliedUcl", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(AppliedUcl.OpenLoop), TypeConverter(typeof(AppliedUCLEnumConverter)), PropertyVisible(typeof(VisibleWithCustom)),
            XmlElement(Order = 97), Browsable(false)]
        public AppliedUcl CustomAppliedUcl
        {
            get =>
                customInputParams.CustomAppliedUcl;
            set =>
                SetAndNotify(() => customInputParams.CustomAppliedUcl,
                             x2 => customInputParams.CustomAppliedUcl = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// Also written indirectly whenever GenuineDateOfBirth receives a non-null date, which
        /// overwrites any value chosen here.
        /// </summary>
        [GlobalizedProperty("ClientType", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(ClientType.Child), PropertyVisible(typeof(VisibleWithCustom)), XmlIgnore, XmlElement(Order = 98), Browsable(false)]
        public ClientType CustomClientType
        {
            get =>
                customInputParams.CustomClientType;
            set =>
                SetAndNotify(() => customInputParams.CustomClientType,
                             x2 => customInputParams.CustomClientType = x2,
                             value,
                             MeasurementSettingsNotificationID.FittingDetails);
        }

        /// <summary>
        /// Exposed as a DateTime but stored as a string in customInputParams.CustomBirthDate, and
        /// read back through CustomBirthDateTime. Both directions pass through ValidatedBirthDate.
        /// </summary>
        [GlobalizedProperty("BirthDate", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue("01/01/1990"), XmlIgnore, PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 99), Browsable(false)]
        public DateTime CustomBirthDate
        {
            get =>
                ValidatedBirthDate(customInputParams.CustomBirthDateTime);
            set
            {
                // Validating once and reusing the result means BirthDate and the stored string
                // always receive the same date.
                var validValue = ValidatedBirthDate(value);

                // BirthDate is updated before SetAndNotify runs, so it already holds the new date
                // by the time the FittingDetails ID is passed on.
                BirthDate = validValue;

                // The invariant culture with the "d" pattern yields month/day/four-digit-year
                // text, so the stored string does not vary with the machine's regional settings.
                SetAndNotify(() => customInputParams.CustomBirthDate,
                             x2 => customInputParams.CustomBirthDate = x2,
                             validValue.ToString(@"d", CultureInfo.InvariantCulture),
                             MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Null is the default, and the setter does no validation of its own before handing the
        /// string to SetAndNotify.
        /// </summary>
        [GlobalizedProperty("RuleId", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        DefaultValue(null), XmlIgnore, PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 100), Browsable(false)]
        public string CustomRuleId
        {
            get => customInputParams.CustomRuleId;
            set => SetAndNotify(() => customInputParams.CustomRuleId,
                                x2 => customInputParams.CustomRuleId = x2,
                                value,
                                MeasurementSettingsNotificationID.FittingDetails);
        }

        [GlobalizedProperty("VersionNo", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"),
        PropertyVisible(typeof(VisibleWithCustom)), XmlElement(Order = 101), Browsable(false)]
        public SerializableVersion CustomVersionNumber
        {
            get => customInputParams.CustomVersionNumber;
            // SetAndNotify is called with Version as its type argument, so the current and new
            // values are handled as Version. Explicit casts convert between SerializableVersion
            // and Version on the way in and out of customInputParams.
            set => SetAndNotify<Version>(() => (Version)customInputParams.CustomVersionNumber,
                                x2 => customInputParams.CustomVersionNumber = (SerializableVersion)x2,
                                (Version)value,
                                MeasurementSettingsNotificationID.FittingDetails);
        }

        #endregion
    }
}
