/*
 * Exposes the DSL and NAL-NL1 fitting-detail options as properties whose values live in two
 * parameter objects, dslInputParams and nalNl1InputParams, rather than in fields of this class.
 * Each setter hands SetAndNotify a reader lambda, a writer lambda, the new value and
 * MeasurementSettingsNotificationID.FittingDetails, so every change reports under that one ID. The
 * attributes control the XmlSerializer element order, default values, localized display names,
 * property-grid converters and visibility conditions. A few setters do more than store: the birth
 * date is validated and also copied to BirthDate, the channel count rejects out-of-range values,
 * the compression threshold falls back to 52, and choosing the sound-field transducer forces a
 * non-standard orientation.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Globalization;
using BriteMex.Data.Rem_200;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Utility;
using IxbeVel.MediaConfiguration;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Settings for the ReM Fitting Details mechanism.
    /// </summary>
    public partial class FittingDetailsSettings
        : RemBaseOptions<MeasurementSettingsNotificationID>, IFittingDetailsCommon
    {
        #region Dsl options

        /// <summary>
        /// Gets or sets the type of the Fitting Details Dsl client.
        /// </summary>
        /// <value>The type of the client.</value>
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue(ClientType.Adult)]
        [XmlIgnore]
        [GlobalizedProperty("ClientType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 20)]
        public ClientType DslClientType
        {
            // XmlIgnore on this property makes XmlSerializer skip it, so its Order of 20 takes no
            // part in the written element sequence.
            get
            {
                // The DSL client type is held in dslInputParams, apart from NalNl1ClientType in
                // nalNl1InputParams, so changing one leaves the other as it was even though both
                // use the "ClientType" display key.
                return dslInputParams.DslClientType;
            }
            set
            {
                // Because every setter in this class passes the same FittingDetails ID, a listener
                // cannot tell from the ID alone which fitting detail changed.
                SetAndNotify(
                    () => dslInputParams.DslClientType,
                    x => dslInputParams.DslClientType = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the birth date used for the patient in the fitting details information.
        /// </summary>
        /// <value>The birth date used for the patient in the fitting details information.</value>
        [PropertyVisible(typeof(VisibleWithDSL5))]
        [DefaultValue("01/01/1990")]
        [XmlIgnore]
        [GlobalizedProperty("BirthDate", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 21)]
        public DateTime DslBirthDate
        {
            get
            {
                // The stored DslBirthDateTime goes through ValidatedBirthDate on every read, so
                // callers get the validated date rather than the raw stored value; it is a
                // different member from the string DslBirthDate that the setter writes.
                return ValidatedBirthDate(dslInputParams.DslBirthDateTime);
            }
            set
            {
                // Validating once up front means BirthDate and the stored DSL string below both
                // receive the same date.
                var birthDate = ValidatedBirthDate(value);
                // BirthDate is assigned before SetAndNotify is called, so it already holds the new
                // date by the time the FittingDetails notification is raised for this property.
                BirthDate = birthDate;
                // The invariant "d" pattern is MM/dd/yyyy whatever the user's culture, so 5 March
                // 2001 is stored as "03/05/2001", the same form as the "01/01/1990" default.
                SetAndNotify(
                    () => dslInputParams.DslBirthDate,
                    x => dslInputParams.DslBirthDate = x,
                    birthDate.ToString("d", CultureInfo.InvariantCulture),
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }
        #endregion Dsl options

        #region NalNl1 options

        /// <summary>
        /// Gets or sets a value indicating whether to use the regular or high level of limiting,
        /// for the NAL-NL1 fitting details calculation.
        /// </summary>
        /// <value>The level of limiting.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(NalNl1Limiting.High)]
        [GlobalizedProperty("Limiting", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 22)]
        public NalNl1Limiting NalNl1Limiting
        {
            // XmlSerializer writes no element when a value equals its DefaultValue, so when such a
            // file is read back the property keeps whatever nalNl1InputParams already holds.
            get
            {
                // Like the other getters in this region, it only reads the matching member of
                // nalNl1InputParams and does no conversion or validation.
                return nalNl1InputParams.NalNl1Limiting;
            }
            set
            {
                // Any value of the enum type is passed straight to SetAndNotify; unlike the
                // channel count and compression threshold, there is no range check here.
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1Limiting,
                    x => nalNl1InputParams.NalNl1Limiting = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 orientation.
        /// </summary>
        /// <value>The orientation.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(NalNl1Orientation.NonStandard)]
        [GlobalizedProperty("Orientation", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 23)]
        public NalNl1Orientation NalNl1Orientation
        {
            get
            {
                // The NalNl1Transducer setter can also change this value, writing it directly
                // without going through this setter.
                return nalNl1InputParams.NalNl1Orientation;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1Orientation,
                    x => nalNl1InputParams.NalNl1Orientation = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 reference position.
        /// </summary>
        /// <value>The reference position.</value>
        [Browsable(false)]
        [DefaultValue(ReferencePosition.Plus10)]
        [XmlElement(Order = 24)]
        public ReferencePosition NalNl1ReferencePosition
        {
            // Unlike most neighbours, this property has no PropertyVisible or GlobalizedProperty
            // attribute, but it is still serialized at order 24.
            get
            {
                return nalNl1InputParams.NalNl1ReferencePosition;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1ReferencePosition,
                    x => nalNl1InputParams.NalNl1ReferencePosition = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 amplification type.
        /// </summary>
        /// <value>The amplification type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(Aurality.Binaural)]
        [GlobalizedProperty("Amplification", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 25)]
        public Aurality NalNl1Amplification
        {
            get
            {
                return nalNl1InputParams.NalNl1Amplification;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1Amplification,
                    x => nalNl1InputParams.NalNl1Amplification = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// An Order of 83 puts this element after every other element in this part (orders 20 to
        /// 37), even though it is declared between Amplification (25) and HearingAidType (26);
        /// XmlSerializer follows Order, not declaration position.
        /// </summary>
        [GlobalizedProperty("TargetType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(NalNL1TargetType.Realear)]
        [XmlElement(Order = 83)]
        public NalNL1TargetType NalNl1TargetType
        {
            get
            {
                // Read from nalNl1InputParams like its neighbours; only its serialized position
                // differs.
                return nalNl1InputParams.NalNl1TargetType;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1TargetType,
                    x => nalNl1InputParams.NalNl1TargetType = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 hearing aid type.
        /// </summary>
        /// <value>The hearing aid type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(NalNl1HearingAidType.BTEarHook)]
        [GlobalizedProperty("HearingAidType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 26)]
        public NalNl1HearingAidType NalNl1HearingAidType
        {
            get
            {
                // The hearing aid, tubing and venting types are each stored independently, and no
                // setter here changes one when another changes.
                return nalNl1InputParams.NalNl1HearingAidType;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1HearingAidType,
                    x => nalNl1InputParams.NalNl1HearingAidType = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 tubing type.
        /// </summary>
        /// <value>The tubing type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(NalNl1Tubing.Thin)]
        [GlobalizedProperty("Tubing", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 27)]
        public NalNl1Tubing NalNl1Tubing
        {
            get
            {
                return nalNl1InputParams.NalNl1Tubing;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1Tubing,
                    x => nalNl1InputParams.NalNl1Tubing = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 venting type.
        /// </summary>
        /// <value>The venting type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(NalNl1VentingType.Open)]
        [GlobalizedProperty("VentingType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 28)]
        public NalNl1VentingType NalNl1VentingType
        {
            get
            {
                return nalNl1InputParams.NalNl1VentingType;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1VentingType,
                    x => nalNl1InputParams.NalNl1VentingType = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 RECD type.
        /// </summary>
        /// <value>The RECD type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(NalNl1RECDType.User)]
        [GlobalizedProperty("RecdType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 29)]
        public NalNl1RECDType NalNl1RECDType
        {
            get
            {
                return nalNl1InputParams.NalNl1RECDType;
            }
            // The RECD type is stored without any check against the transducer or other options.
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1RECDType,
                    x => nalNl1InputParams.NalNl1RECDType = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 transducer type.
        /// </summary>
        /// <value>The transducer type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(NalNl1Transducer.Ipl28)]
        [XmlIgnore]
        [GlobalizedProperty("Transducer", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 30)]
        public NalNl1Transducer NalNl1Transducer
        {
            // XmlIgnore keeps XmlSerializer from writing this property, so its Order of 30 is not
            // used and the transducer is not stored through this class's XML.
            get
            {
                return nalNl1InputParams.NalNl1Transducer;
            }
            set
            {
                // Choosing SoundField forces the orientation to NonStandard before the transducer
                // itself is stored. The orientation is written straight into nalNl1InputParams,
                // bypassing the NalNl1Orientation setter, so the only notification comes from the
                // transducer call below. The reset runs even when the transducer was already
                // SoundField.
                if (value == NalNl1Transducer.SoundField)
                {
                    nalNl1InputParams.NalNl1Orientation = NalNl1Orientation.NonStandard;
                }

                // For any other transducer the orientation is left as it was; only the transducer
                // value is set and notified.
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1Transducer,
                    x => nalNl1InputParams.NalNl1Transducer = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the amount of channels that can be selected.
        /// </summary>
        /// <value>The amount of channels.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(4)]
        [GlobalizedProperty("NumberOfChannels", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 31)]
        public int NalNl1NumberOfChannels
        {
            get
            {
                return nalNl1InputParams.NalNl1NumberOfChannels;
            }
            set
            {
                // Both limits are inclusive: values 1, 2, 3 and 4 are accepted.
                const int lowerLimit = 1;
                const int upperLimit = 4;
                if (value > upperLimit || value < lowerLimit)
                {
                    // The two limits are formatted into strNoChannelsError through its
                    // placeholders, so the message shows the same bounds the check uses.
                    ExceptionHandler.ShowWarningDialog(
                       string.Format(
                        StringResource.strNoChannelsError,
                        lowerLimit,
                        upperLimit),
                       System.Windows.Forms.MessageBoxButtons.OK);

                    // A rejected value is never stored and raises no notification; for example,
                    // setting 0 or 5 after the default of 4 shows the warning and leaves 4 in
                    // place.
                    return;
                }

                // Only values that passed the range check reach this call.
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1NumberOfChannels,
                    x => nalNl1InputParams.NalNl1NumberOfChannels = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the applied Ucl type
        /// </summary>
        /// <value>The applied Ucl type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(AppliedUcl.Measured)]
        [TypeConverter(typeof(AppliedUCLEnumConverter))]
        [GlobalizedProperty("AppliedUcl", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 32)]
        public AppliedUcl NalNl1AppliedUcl
        {
            // Display conversion in the property grid goes through AppliedUCLEnumConverter, while
            // the stored value is the plain AppliedUcl from nalNl1InputParams.
            get
            {
                return nalNl1InputParams.NalNl1AppliedUcl;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1AppliedUcl,
                    x => nalNl1InputParams.NalNl1AppliedUcl = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the use bone conduction type.
        /// </summary>
        /// <value>The bone conduction type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(false)]
        [TypeConverter(typeof(YesNoConverter))]
        [GlobalizedProperty("UseBoneConduction", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 33)]
        public bool NalNl1UseBoneConduction
        {
            get
            {
                // The public name differs from the backing member: this property maps to
                // NalNl1BoneConduction.
                return nalNl1InputParams.NalNl1BoneConduction;
            }
            set
            {
                // The YesNoConverter attribute affects only how the grid shows and parses the
                // flag; the stored value stays a bool.
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1BoneConduction,
                    x => nalNl1InputParams.NalNl1BoneConduction = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 compression threshold.
        /// </summary>
        /// <value>The Compression threshold type.</value>
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(52)]
        [GlobalizedProperty("CompressionThreshold", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [Browsable(false)]
        [XmlElement(Order = 34)]
        public int NalNl1CompressionThreshold
        {
            get
            {
                return nalNl1InputParams.NalNl1CompressionThreshold;
            }
            set
            {
                // Both limits are inclusive: 1 and 100 are accepted, 0 and 101 are not.
                const int LowerLimit = 1;
                const int UpperLimit = 100;
                // The fallback matches the property's DefaultValue of 52.
                const int defaultValue = 52;
                if (value < LowerLimit || value > UpperLimit)
                {
                    ExceptionHandler.ShowWarningDialog(
                    string.Format(
                        StringResource.strCompressionThrError,
                        LowerLimit,
                        UpperLimit),
                    System.Windows.Forms.MessageBoxButtons.OK);

                    // Unlike the channel count, an out-of-range threshold is replaced and notified
                    // rather than ignored; for example, setting 150 shows the warning and then
                    // stores 52, discarding whatever value was there before.
                    SetAndNotify(
                        () => nalNl1InputParams.NalNl1CompressionThreshold,
                        x => nalNl1InputParams.NalNl1CompressionThreshold = x,
                        defaultValue,
                        MeasurementSettingsNotificationID.FittingDetails);

                    return;
                }
                else
                {
                    // An in-range value is stored as given, so setting 100 stores 100.
                    SetAndNotify(
                        () => nalNl1InputParams.NalNl1CompressionThreshold,
                        x => nalNl1InputParams.NalNl1CompressionThreshold = x,
                        value,
                        MeasurementSettingsNotificationID.FittingDetails);
                }
            }
        }

        /// <summary>
        /// Gets or sets the NAL-NL1 Band Width.
        /// </summary>
        /// <value>The BandWidth type.</value>
        [Browsable(false)]
        [DefaultValue(NalNl1BandWidth.NormalBandDesign)]
        [XmlElement(Order = 35)]
        public NalNl1BandWidth NalNl1BandWidth
        {
            // Like the reference position, the band width has no PropertyVisible or
            // GlobalizedProperty attribute and is still serialized, at order 35.
            get
            {
                return nalNl1InputParams.NalNl1BandWidth;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1BandWidth,
                    x => nalNl1InputParams.NalNl1BandWidth = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        /// <summary>
        /// Gets or sets the applied client type
        /// </summary>
        /// <value>The applied client type.</value>
        [Browsable(false)]
        [PropertyVisible(typeof(VisibleWithNalNl1))]
        [DefaultValue(ClientType.Adult)]
        [GlobalizedProperty("ClientType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [XmlElement(Order = 36)]
        public ClientType NalNl1ClientType
        {
            get
            {
                // This is separate from DslClientType; the two client types can hold different
                // values at the same time.
                return nalNl1InputParams.NalNl1ClientType;
            }
            set
            {
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1ClientType,
                    x => nalNl1InputParams.NalNl1ClientType = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }


        /// <summary>
        /// Gets or sets the Reference Difference Derived Data type.
        /// </summary>
        /// <value>Reference Difference Derived Data type.</value>
        [Browsable(false)]
        [GlobalizedProperty("AppliedRedd", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [DefaultValue(AppliedRedd.EnableRedd)]
        [XmlElement(Order = 37)]
        public AppliedRedd NalNl1AppliedRedd
        {
            get
            {
                // This property has a GlobalizedProperty key but no PropertyVisible attribute,
                // unlike most NAL-NL1 options in this region.
                return nalNl1InputParams.NalNl1AppliedRedd;
            }
            set
            {
                // No validation is applied; the value goes straight to
                // nalNl1InputParams.NalNl1AppliedRedd through SetAndNotify, with the same
                // FittingDetails ID as every other option.
                SetAndNotify(
                    () => nalNl1InputParams.NalNl1AppliedRedd,
                    x => nalNl1InputParams.NalNl1AppliedRedd = x,
                    value,
                    MeasurementSettingsNotificationID.FittingDetails);
            }
        }

        #endregion NalNl1 options
    }
}
