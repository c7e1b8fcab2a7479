/*
 * Holds one set of NAL-NL2 fitting settings as an object that XmlSerializer can save and load.
 * Each setting has a public const default, a backing field that starts at that default, and a
 * [DefaultValue] attribute carrying the same const, so a setting still at its default is left out
 * of the XML. SetRecdType copies a coupler adapter and earpiece pair into the coupler and earpiece
 * settings. The birth date is kept as a ten-character invariant-culture string, with a DateTime
 * view over it. The explicit IGenericFittingDetails members turn the stored settings into Hl2Spl
 * types through Hl2SplTypeConverters, and they are kept out of the XML.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Data.RemHit.RemHit200;
using NorsaVel.BinarySerializer;
using BriteMex.Data.RemHit;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
	/// <summary>
	/// The empty XML namespace keeps the serialized element unqualified. Settings are plain get/set
	/// pairs with no range or enum checks, so any value a caller assigns is stored unchanged.
	/// </summary>
	[XmlType(Namespace = "")]
    public class FittingDetailsNalNl2 : FittingDetailsBase, IGenericFittingDetails
    {
        // Default values for Fitting Parameters Data /
        public const NalNl2Limiting nalNl2LimitingDefault = NalNl2Limiting.ThirdParty;
        /// <summary>
        /// Every setting below repeats this pattern, and the three uses of the const must agree. A
        /// value equal to the attribute is not written, and a missing element leaves the field at
        /// its initializer. If the two differed, a save and reload would silently change the
        /// setting.
        /// </summary>
        private NalNl2Limiting nalNl2Limiting = nalNl2LimitingDefault;
        [DefaultValue(nalNl2LimitingDefault)]
        public NalNl2Limiting NalNl2Limiting
        {
            get { return nalNl2Limiting; }
            set { nalNl2Limiting = value; }
        }

        public const NalNl2Orientation nalNl2OrientationDefault = NalNl2Orientation.EarLevel;
        private NalNl2Orientation nalNl2Orientation = nalNl2OrientationDefault;
        [DefaultValue(nalNl2OrientationDefault)]
        public NalNl2Orientation NalNl2Orientation
        {
            get { return nalNl2Orientation; }
            set { nalNl2Orientation = value; }
        }

        public const NalNl2ReferencePosition nalNl2ReferencePositionDefault = NalNl2ReferencePosition.Calibration1;
        private NalNl2ReferencePosition nalNl2ReferencePosition = nalNl2ReferencePositionDefault;
        [DefaultValue(nalNl2ReferencePositionDefault)]
        public NalNl2ReferencePosition NalNl2ReferencePosition
        {
            get { return nalNl2ReferencePosition; }
            set { nalNl2ReferencePosition = value; }
        }

        public const NalNl2Fitting nalNl2FittingDefault = NalNl2Fitting.FullForward;
        private NalNl2Fitting nalNl2Fitting = nalNl2FittingDefault;
        [DefaultValue(nalNl2FittingDefault)]
        public NalNl2Fitting NalNl2Fitting
        {
            get { return nalNl2Fitting; }
            set { nalNl2Fitting = value; }
        }

        public const NalNL2TargetType nalNL2TargetTypeDefault = NalNL2TargetType.InSitu;
        private NalNL2TargetType nalNL2TargetType = nalNL2TargetTypeDefault;
        [DefaultValue(nalNL2TargetTypeDefault)]
        public NalNL2TargetType NalNl2TargetType
        {
            get { return nalNL2TargetType; }
            set { nalNL2TargetType = value; }
        }

        public const NalNl2HearingAidType nalNl2HearingAidTypefault = NalNl2HearingAidType.Open;
        private NalNl2HearingAidType nalNl2HearingAidType = nalNl2HearingAidTypefault;
        [DefaultValue(nalNl2HearingAidTypefault)]
        public NalNl2HearingAidType NalNl2HearingAidType
        {
            get { return nalNl2HearingAidType; }
            set { nalNl2HearingAidType = value; }
        }

        public const NalNl2Tubing nalNl2TubingDefault = NalNl2Tubing.VeryShort;
        private NalNl2Tubing nalNl2Tubing = nalNl2TubingDefault;
        [DefaultValue(nalNl2TubingDefault)]
        public NalNl2Tubing NalNl2Tubing
        {
            get { return nalNl2Tubing; }
            set { nalNl2Tubing = value; }
        }

        public const NalNl2VentingType nalNl2VentingTypeDefault = NalNl2VentingType.Leaky;
        private NalNl2VentingType nalNl2VentingType = nalNl2VentingTypeDefault;
        [DefaultValue(nalNl2VentingTypeDefault)]
        public NalNl2VentingType NalNl2VentingType
        {
            get { return nalNl2VentingType; }
            set { nalNl2VentingType = value; }
        }

        public const NalNl2RECDMeasurement nalNl2RECDMeasurementDefault = NalNl2RECDMeasurement.NotMeasured;
        private NalNl2RECDMeasurement nalNl2RECDMeasurement = nalNl2RECDMeasurementDefault;
        [DefaultValue(nalNl2RECDMeasurementDefault)]
        public NalNl2RECDMeasurement NalNl2RECDMeasurement
        {
            get { return nalNl2RECDMeasurement; }
            set { nalNl2RECDMeasurement = value; }
        }

        public const NalNl2DefValues nalNl2DefValuesDefault = NalNl2DefValues.Yes;
        private NalNl2DefValues nalNl2DefValues = nalNl2DefValuesDefault;
        [DefaultValue(nalNl2DefValuesDefault)]
        public NalNl2DefValues NalNl2DefValues
        {
            get { return nalNl2DefValues; }
            set { nalNl2DefValues = value; }
        }

        public const NalNl2BandWidth nalNl2BandWidthDefault = NalNl2BandWidth.Yes;
        private NalNl2BandWidth nalNl2BandWidth = nalNl2BandWidthDefault;
        [DefaultValue(nalNl2BandWidthDefault)]
        public NalNl2BandWidth NalNl2BandWidth
        {
            get { return nalNl2BandWidth; }
            set { nalNl2BandWidth = value; }
        }

        public const NalNL2Selection nalNl2SelectionDefault = NalNL2Selection.CalTarget;
        private NalNL2Selection nalNl2Selection = nalNl2SelectionDefault;
        [DefaultValue(nalNl2SelectionDefault)]
        public NalNL2Selection NalNl2Selection
        {
            get { return nalNl2Selection; }
            set { nalNl2Selection = value; }
        }

        public const NalNl2FittingDepth nalNl2FittingDepthDefault = NalNl2FittingDepth.Normal;
        private NalNl2FittingDepth nalNl2FittingDepth = nalNl2FittingDepthDefault;
        [DefaultValue(nalNl2FittingDepthDefault)]
        public NalNl2FittingDepth NalNl2FittingDepth
        {
            get { return nalNl2FittingDepth; }
            set { nalNl2FittingDepth = value; }
        }

        public const NalNl2Language nalNl2LanguageDefault = NalNl2Language.English;
        private NalNl2Language nalNl2Language = nalNl2LanguageDefault;
        [DefaultValue(nalNl2LanguageDefault)]
        public NalNl2Language NalNl2Language
        {
            get { return nalNl2Language; }
            set { nalNl2Language = value; }
        }

        public const NalNl2CompSpeed nalNl2CompSpeedDefault = NalNl2CompSpeed.Medium;
        private NalNl2CompSpeed nalNl2CompSpeed = nalNl2CompSpeedDefault;
        [DefaultValue(nalNl2CompSpeedDefault)]
        public NalNl2CompSpeed NalNl2CompSpeed
        {
            get { return nalNl2CompSpeed; }
            set { nalNl2CompSpeed = value; }
        }

        public const NalNl2Experience nalNl2ExperienceDefault = NalNl2Experience.Unknown;
        private NalNl2Experience nalNl2Experience = nalNl2ExperienceDefault;
        [DefaultValue(nalNl2ExperienceDefault)]
        public NalNl2Experience NalNl2Experience
        {
            get { return nalNl2Experience; }
            set { nalNl2Experience = value; }
        }

        public const NalNl2ClientType nalNl2ClientTypeDefault = NalNl2ClientType.PostLingual;
        private NalNl2ClientType nalNl2ClientType = nalNl2ClientTypeDefault;
        [DefaultValue(nalNl2ClientTypeDefault)]
        public NalNl2ClientType NalNl2ClientType
        {
            get { return nalNl2ClientType; }
            set { nalNl2ClientType = value; }
        }

        public const NalNl2Earpiece nalNl2EarpieceDefault = NalNl2Earpiece.Standard;
        private NalNl2Earpiece nalNl2Earpiece = nalNl2EarpieceDefault;
        [DefaultValue(nalNl2EarpieceDefault)]
        public NalNl2Earpiece NalNl2Earpiece
        {
            get { return nalNl2Earpiece; }
            set { nalNl2Earpiece = value; }
        }

        public const NalNl2Coupler nalNl2CouplerDefault = NalNl2Coupler.HA1;
        private NalNl2Coupler nalNl2Coupler = nalNl2CouplerDefault;
        [DefaultValue(nalNl2CouplerDefault)]
        public NalNl2Coupler NalNl2Coupler
        {
            get { return nalNl2Coupler; }
            set { nalNl2Coupler = value; }
        }

        /// <summary>
        /// Maps each of the four pairs, HA1 or HA2 with a Standard or tiny earpiece, one to one
        /// onto NalNl2Coupler and NalNl2Earpiece. For example, HA2 with tiny sets the coupler to
        /// HA2 and the earpiece to tiny. Any other pair matches no branch and leaves both settings
        /// as they were.
        /// </summary>
        public override void SetRecdType(TCouplerAdapter couplerAdapter, TEarpiece earPiece)
        {
            if (couplerAdapter == TCouplerAdapter.HA1 && earPiece == TEarpiece.Standard)
            {
                NalNl2Coupler = NalNl2Coupler.HA1;
                NalNl2Earpiece = NalNl2Earpiece.Standard;
            }
            else if (couplerAdapter == TCouplerAdapter.HA1 && earPiece == TEarpiece.tiny)
            {
                NalNl2Coupler = NalNl2Coupler.HA1;
                NalNl2Earpiece = NalNl2Earpiece.tiny;
            }
            else if (couplerAdapter == TCouplerAdapter.HA2 && earPiece == TEarpiece.Standard)
            {
                NalNl2Coupler = NalNl2Coupler.HA2;
                NalNl2Earpiece = NalNl2Earpiece.Standard;
            }
            else if (couplerAdapter == TCouplerAdapter.HA2 && earPiece == TEarpiece.tiny)
            {
                NalNl2Coupler = NalNl2Coupler.HA2;
                NalNl2Earpiece = NalNl2Earpiece.tiny;
            }
        }

        public const NalNl2Transducer nalNl2TransducerDefault = NalNl2Transducer.ER3A;
        private NalNl2Transducer nalNl2Transducer = nalNl2TransducerDefault;
        [DefaultValue(nalNl2TransducerDefault)]
        public NalNl2Transducer NalNl2Transducer
        {
            get { return nalNl2Transducer; }
            set { nalNl2Transducer = value; }
        }

        public const string nalNl2BirthDateDefault = "01/01/1990";
        private string nalNl2BirthDate = nalNl2BirthDateDefault;
        /// <summary>
        /// ConstantString(10) tags the value with a length of ten, which is the length of the
        /// default and of any string the DateTime setter writes.
        /// </summary>
        [DefaultValue(nalNl2BirthDateDefault), ConstantString(10)]
        public string NalNl2BirthDate
        {
            get { return nalNl2BirthDate; }
            // Only text set through this property passes through
            // FittingDetailsBase.FixupDateString. The NalNl2BirthDateTime setter writes the field
            // directly.
            set { nalNl2BirthDate = FittingDetailsBase.FixupDateString(value, nalNl2BirthDateDefault); }
        }

        [XmlIgnore]
        public DateTime NalNl2BirthDateTime
        {
            get
            {
                // A null string yields DateTime.MinValue instead of letting DateTime.Parse throw
                // ArgumentNullException.
                if (nalNl2BirthDate == null) return DateTime.MinValue;

                // Parsing with the invariant culture reads the month-first form the setter writes
                // the same way on every machine. Text that is not a date makes DateTime.Parse
                // throw a FormatException.
                return DateTime.Parse(nalNl2BirthDate, System.Globalization.CultureInfo.InvariantCulture);
            }

            set
            {
                // The invariant "d" pattern is MM/dd/yyyy, so month and day are padded to two
                // digits and the year to four, giving ten characters. The time of day is dropped.
                nalNl2BirthDate = value.ToString("d", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The channel count is not checked, so zero or negative values are stored as given.
        /// </summary>
        public const int nalNl2NumberOfChannelsDefault = 1;
        private int nalNl2NumberOfChannels = nalNl2NumberOfChannelsDefault;
        [DefaultValue(nalNl2NumberOfChannelsDefault)]
        public int NalNl2NumberOfChannels
        {
            get { return nalNl2NumberOfChannels; }
            set { nalNl2NumberOfChannels = value; }
        }

        public const AppliedUcl nalNl2AppliedUclDefault = AppliedUcl.Measured;
        private AppliedUcl nalNl2AppliedUcl = nalNl2AppliedUclDefault;
        [DefaultValue(nalNl2AppliedUclDefault)]
        public AppliedUcl NalNl2AppliedUcl
        {
            get { return nalNl2AppliedUcl; }
            set { nalNl2AppliedUcl = value; }
        }

        public const int nalNl2CompressionThresholdDefault = 52;
        private int nalNl2CompressionThreshold = nalNl2CompressionThresholdDefault;
        [DefaultValue(nalNl2CompressionThresholdDefault)]
        public int NalNl2CompressionThreshold
        {
            get { return nalNl2CompressionThreshold; }
            set { nalNl2CompressionThreshold = value; }
        }

        public const bool nalNl2BoneConductionDefault = false;
        private bool nalNl2BoneConduction = nalNl2BoneConductionDefault;
        [DefaultValue(nalNl2BoneConductionDefault)]
        public bool NalNl2BoneConduction
        {
            get { return nalNl2BoneConduction; }
            set { nalNl2BoneConduction = value; }
        }

        public const AppliedRedd nalNl2AppliedReddDefault = AppliedRedd.Undefined;
        private AppliedRedd nalNl2AppliedRedd = nalNl2AppliedReddDefault;
        [DefaultValue(nalNl2AppliedReddDefault)]
        public AppliedRedd NalNl2AppliedRedd
        {
            get { return nalNl2AppliedRedd; }
            set { nalNl2AppliedRedd = value; }
        }

        public const Gender nalNl2GenderDefault = Gender.Unknown; 
        /// <summary>
        /// Unlike the other backing fields this one is internal, so code in the same assembly can
        /// change it without going through the property.
        /// </summary>
        internal Gender nalNl2Gender = nalNl2GenderDefault;
        [DefaultValue(nalNl2GenderDefault)]
        public Gender NalNl2Gender
        {
            get { return nalNl2Gender; }
            set { nalNl2Gender = value; }
        }

        /// <summary>
        /// Starts as a new instance, so ShouldSerializeSignalSpectrum has an object to test on a
        /// freshly created object. It also stays in place when the XML has no SignalSpectrum
        /// element.
        /// </summary>
        private NalNl2SignalSpectrum signalSpectrum = new NalNl2SignalSpectrum();
        public NalNl2SignalSpectrum SignalSpectrum
        {
            get { return signalSpectrum; }
            set { signalSpectrum = value; }
        }

        /// <summary>
        /// XmlSerializer calls this ShouldSerialize method by naming convention before it writes
        /// SignalSpectrum. It writes the element only when the spectrum's IsValid flag equals
        /// NOAH_TRUE; otherwise the element is left out.
        /// </summary>
        public bool ShouldSerializeSignalSpectrum()
        {
            return signalSpectrum.IsValid == TNoahBool.NOAH_TRUE;
        }

        #region IGenericFittingDetails Members

        /// <summary>
        /// These members are reached only through an IGenericFittingDetails reference. They are
        /// get-only, so callers can read the converted values but cannot change the settings, and
        /// XmlIgnore keeps them out of the XML.
        /// </summary>
        [XmlIgnore]
        Transducer IGenericFittingDetails.Transducer
        {
            // Unlike the other conversions, this one needs two settings: the transducer and the
            // orientation are combined into one Hl2Spl Transducer value.
            get { return Hl2SplTypeConverters.ToHl2SplTransducer(NalNl2Transducer, nalNl2Orientation); }
        }

        [XmlIgnore]
        Coupler IGenericFittingDetails.Coupler
        {
            get { return Hl2SplTypeConverters.ToHl2SplCouplerType(NalNl2Coupler); }
        }

        [XmlIgnore]
        Earpiece IGenericFittingDetails.Earpiece
        {
            get { return Hl2SplTypeConverters.ToHl2SplEarpiece(NalNl2Earpiece); }
        }

        [XmlIgnore]
        ReugOrientation IGenericFittingDetails.ReugOrientation
        {
            get { return Hl2SplTypeConverters.ToHl2SplReugOrientation(NalNl2Orientation); }
        }
                
        [XmlIgnore]
        DateTime IGenericFittingDetails.BirthDate
        {
            // Reuses the NalNl2BirthDateTime getter, so a null string gives DateTime.MinValue here
            // as well, and text that is not a date throws.
            get { return NalNl2BirthDateTime; }
        }

        #endregion

	}
}
