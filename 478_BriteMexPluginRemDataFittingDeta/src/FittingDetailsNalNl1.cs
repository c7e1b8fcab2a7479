/*
 * Holds one set of fitting settings as plain properties. Each property has a public default
 * constant and a DefaultValue attribute, so XML serialization can omit values left at their
 * defaults. SetRecdType derives the RECD type from a coupler adapter and earpiece pair. The
 * Coupler and Earpiece conversions then read that RECD type. The birth date is stored as a
 * fixed-format string and parsed to a DateTime only when read. The IGenericFittingDetails members
 * are explicit and XML-ignored, and they convert the stored values through Hl2SplTypeConverters. A
 * companion spectrum class supplies its own fixed frequency table.
 */
namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using NorsaVel.BinarySerializer;

    using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

    using BriteMex.Data.RemHit.Rem200_4;
    using BriteMex.Data.RemHit.RemHit200;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>
    /// An empty namespace keeps the serialized element names unqualified.
    /// </summary>
    [XmlTypeAttribute(Namespace = "")]
    public class FittingDetailsNalNl1 : FittingDetailsBase, IGenericFittingDetails
    {
        /// <summary>
        /// Each setting follows this pattern: a public const holding the default, a backing field,
        /// and a property whose matching DefaultValue attribute lets XmlSerializer skip the element
        /// when the value equals the constant.
        /// </summary>
        public const NalNl1Limiting nalNl1LimitingDefault = NalNl1Limiting.Landing_Gain;

        private NalNl1Limiting nalNl1Limiting = NalNl1Limiting.Landing_Gain;

        [DefaultValue(NalNl1Limiting.Landing_Gain)]
        public NalNl1Limiting NalNl1Limiting 
        {
            get { return nalNl1Limiting; }
            set { nalNl1Limiting = value; }
        }

        public const NalNl1Orientation nalNl1OrientationDefault = NalNl1Orientation.Forehead_NAL;

        private NalNl1Orientation nalNl1Orientation;

        [DefaultValue(NalNl1Orientation.Forehead_NAL)]
        public NalNl1Orientation NalNl1Orientation
        {
            get { return nalNl1Orientation; }
            set { nalNl1Orientation = value; }
        }

        public const ReferencePosition nalNl1ReferencePositionDefault = ReferencePosition.HA_to_Ear;

        private ReferencePosition nalNl1ReferencePosition = ReferencePosition.HA_to_Ear;

        [DefaultValue(ReferencePosition.HA_to_Ear)]
        public ReferencePosition NalNl1ReferencePosition
        {
            get { return nalNl1ReferencePosition; }
            set { nalNl1ReferencePosition = value; }
        }

        public const Aurality nalNl1AmplificationDefault = Aurality.Unilateral;

        private Aurality nalNl1Amplification = Aurality.Unilateral;

        [DefaultValue(Aurality.Unilateral)]
        public Aurality NalNl1Amplification 
        {
            get { return nalNl1Amplification; }
            set { nalNl1Amplification = value; }
        }

        public const NalNl1HearingAidType nalNl1HearingAidTypeDefault = NalNl1HearingAidType.Auto_detect;

        private NalNl1HearingAidType nalNl1HearingAidType = NalNl1HearingAidType.Auto_detect;

        [DefaultValue(NalNl1HearingAidType.Auto_detect)]
        public NalNl1HearingAidType NalNl1HearingAidType 
        {
            get { return nalNl1HearingAidType; }
            set { nalNl1HearingAidType = value; }
        }

        public const NalNl1Tubing nalNl1TubingDefault = NalNl1Tubing.Auto_detect;

        private NalNl1Tubing nalNl1Tubing = NalNl1Tubing.Auto_detect;

        [DefaultValue(NalNl1Tubing.Auto_detect)]
        public NalNl1Tubing NalNl1Tubing 
        {
            get { return nalNl1Tubing; }
            set { nalNl1Tubing = value; }
        }

        public const NalNl1VentingType nalNl1VentingTypeDefault = NalNl1VentingType.Turn_Home;

        private NalNl1VentingType nalNl1VentingType = NalNl1VentingType.Turn_Home;

        [DefaultValue(NalNl1VentingType.Turn_Home)]
        public NalNl1VentingType NalNl1VentingType 
        {
            get { return nalNl1VentingType; }
            set { nalNl1VentingType = value; }
        }

        public const NalNl1RECDType nalNl1RECDTypeDefault = NalNl1RECDType.NotApplicable;

        private NalNl1RECDType nalNl1RECDType;

        [DefaultValue(NalNl1RECDType.NotApplicable)]
        public NalNl1RECDType NalNl1RECDType 
        {
            get { return nalNl1RECDType; }
            set { nalNl1RECDType = value; }
        }

        /// <summary>
        /// Only four adapter and earpiece pairs change the RECD type; any other pair leaves the
        /// current value as it was. For example, cOneCCAdapter with cSlimTip sets HA1_RECD, while
        /// cNotApplicable with the same earpiece sets HA2_RECD.
        /// </summary>
        public override void SetRecdType(TCouplerAdapter couplerAdapter, TEarpiece earPiece)
        {
            // Thin tube and slim tip give the same result for a given adapter, so the adapter
            // alone picks between the two RECD types.
            if (couplerAdapter == TCouplerAdapter.cNotApplicable && earPiece == TEarpiece.cThinTube)
            {
                NalNl1RECDType = NalNl1RECDType.HA2_RECD;
            }

            if (couplerAdapter == TCouplerAdapter.cNotApplicable && earPiece == TEarpiece.cSlimTip)
            {
                NalNl1RECDType = NalNl1RECDType.HA2_RECD;
            }

            if (couplerAdapter == TCouplerAdapter.cOneCCAdapter && earPiece == TEarpiece.cThinTube)
            {
                NalNl1RECDType = NalNl1RECDType.HA1_RECD;
            }

            if (couplerAdapter == TCouplerAdapter.cOneCCAdapter && earPiece == TEarpiece.cSlimTip)
            {
                NalNl1RECDType = NalNl1RECDType.HA1_RECD;
            }
        }

        public const NalNl1BandWidth nalNl1BandWidthDefault = NalNl1BandWidth.Wideband;

        private NalNl1BandWidth nalNl1BandWidth;

        [DefaultValue(NalNl1BandWidth.Wideband)]
        public NalNl1BandWidth NalNl1BandWidth 
        {
            get { return nalNl1BandWidth; }
            set { nalNl1BandWidth = value; }
        }

        public const ClientType nalNl1ClientTypeDefault = ClientType.Adult;

        private ClientType nalNl1ClientType;

        [DefaultValue(ClientType.Adult)]
        public ClientType NalNl1ClientType 
        {
            get { return nalNl1ClientType; }
            set { nalNl1ClientType = value; }
        }

        public const NalNl1Transducer nalNl1TransducerDefault = NalNl1Transducer.Sim_2000;

        private NalNl1Transducer nalNl1Transducer;

        [DefaultValue(NalNl1Transducer.Sim_2000)]
        public NalNl1Transducer NalNl1Transducer 
        {
            get { return nalNl1Transducer; }
            set { nalNl1Transducer = value; }
        }

        /// <summary>
        /// The default string is exactly ten characters, matching the length given to
        /// ConstantString on the property below.
        /// </summary>
        public const string nalNl1BirthDateDefault = "01/01/1990";

        private string nalNl1BirthDate = nalNl1BirthDateDefault;

        [DefaultValue(nalNl1BirthDateDefault)]
        [ConstantString(10)]
        public string NalNl1BirthDate 
        {
            get { return nalNl1BirthDate; }
            // Values read from XML or set directly pass through FixupDateString with this class's
            // default, so the stored string is whatever that helper returns.
            set { nalNl1BirthDate = FittingDetailsBase.FixupDateString(value, nalNl1BirthDateDefault); }
        }

        /// <summary>
        /// XmlIgnore keeps this DateTime view out of the XML; only the string form above is
        /// written.
        /// </summary>
        [XmlIgnore]
        public DateTime NalNl1BirthDateTime 
        {
            get 
            {
                // A null string is reported as DateTime.MinValue instead of being handed to the
                // parser.
                if (nalNl1BirthDate == null)
                {
                    return DateTime.MinValue;
                }

                // Parsing uses the invariant culture, so the month comes first: "03/05/2001" reads
                // as 5 March 2001 on any machine; a string that does not parse makes
                // DateTime.Parse throw FormatException.
                return DateTime.Parse(nalNl1BirthDate, System.Globalization.CultureInfo.InvariantCulture);
            }

            // The invariant "d" pattern writes MM/dd/yyyy, so 5 March 2001 is stored as
            // "03/05/2001", the same shape as the default. This setter assigns the field directly
            // and does not go through FixupDateString.
            set { nalNl1BirthDate = value.ToString("d", System.Globalization.CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The channel count is stored as given, with no range check.
        /// </summary>
        public const int nalNl1NumberOfChannelsDefault = 4;

        private int nalNl1NumberOfChannels = nalNl1NumberOfChannelsDefault;

        [DefaultValue(nalNl1NumberOfChannelsDefault)]
        public int NalNl1NumberOfChannels
        {
            get { return nalNl1NumberOfChannels; }
            set { nalNl1NumberOfChannels = value; }
        }
        
        public const AppliedUcl nalNl1AppliedUclDefault = AppliedUcl.Measured_UCL;

        AppliedUcl nalNl1AppliedUcl = AppliedUcl.Measured_UCL;

        [DefaultValue(AppliedUcl.Measured_UCL)]
        public AppliedUcl NalNl1AppliedUcl 
        {
            get { return nalNl1AppliedUcl; }
            set { nalNl1AppliedUcl = value; }
        }

        /// <summary>
        /// The threshold is likewise stored unchecked; 52 is only the initial value and the
        /// serialization default.
        /// </summary>
        public const int nalNl1CompressionThresholdDefault = 52;

        private int nalNl1CompressionThreshold = nalNl1CompressionThresholdDefault;

        [DefaultValue(nalNl1CompressionThresholdDefault)]
        public int NalNl1CompressionThreshold
        {
            get { return nalNl1CompressionThreshold; }
            set { nalNl1CompressionThreshold = value; }
        }

        public const bool nalNl1BoneConductionDefault = false;

        private bool nalNl1BoneConduction;

        [DefaultValue(nalNl1BoneConductionDefault)]
        public bool NalNl1BoneConduction 
        {
            get { return nalNl1BoneConduction; }
            set { nalNl1BoneConduction = value; }
        }

        public const AppliedRedd nalNl1AppliedReddDefault = AppliedRedd.LowFreqOctaveBand;

        private AppliedRedd nalNl1AppliedRedd;

        [DefaultValue(AppliedRedd.LowFreqOctaveBand)]
        public AppliedRedd NalNl1AppliedRedd 
        {
            get { return nalNl1AppliedRedd; }
            set { nalNl1AppliedRedd = value; }
        }

        public const Gender nalNl1GenderDefault = Gender.Unknown;

        private Gender nalNl1Gender;

        [DefaultValue(Gender.Unknown)]
        public Gender NalNl1Gender 
        {
            get { return nalNl1Gender; }
            set { nalNl1Gender = value; }
        }

        /// <summary>
        /// A new instance always starts with its own spectrum object rather than null.
        /// </summary>
        NalNl1SignalSpectrum signalSpectrum = new NalNl1SignalSpectrum();

        public NalNl1SignalSpectrum SignalSpectrum
        {
            get { return signalSpectrum; }
            set { signalSpectrum = value; }
        }

        /// <summary>
        /// XmlSerializer calls this ShouldSerialize method by naming convention. The spectrum
        /// element is written only when IsValid equals TNoahBool.cTrue, and is left out otherwise.
        /// </summary>
        public bool ShouldSerializeSignalSpectrum()
        {
            return signalSpectrum.IsValid == TNoahBool.cTrue;
        }

        /// <summary>
        /// This transducer value depends on two settings, the transducer and the orientation, so
        /// changing either one changes what the interface reports.
        /// </summary>
        [XmlIgnore]
        ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer IGenericFittingDetails.Transducer 
        {
            get { return Hl2SplTypeConverters.ToHl2SplTransducer(NalNl1Transducer, nalNl1Orientation); }
        }

        [XmlIgnore]
        ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Coupler IGenericFittingDetails.Coupler
        {
            // The coupler comes only from the RECD type, so a SetRecdType call can change what
            // this returns.
            get { return Hl2SplTypeConverters.ToHl2SplCouplerType(NalNl1RECDType); }
        }

        [XmlIgnore]
        ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Earpiece IGenericFittingDetails.Earpiece
        {
            // The earpiece combines the RECD type with the transducer, so it depends on both
            // SetRecdType and NalNl1Transducer.
            get { return Hl2SplTypeConverters.ToHl2SplEarpiece(NalNl1RECDType, nalNl1Transducer); }
        }

        [XmlIgnore]
        ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.ReugOrientation IGenericFittingDetails.ReugOrientation
        {
            get { return Hl2SplTypeConverters.ToHl2SplReugOrientation(NalNl1Orientation); }
        }

        /// <summary>
        /// The interface sees the parsed birth date, with the same MinValue-on-null and
        /// exception-on-bad-string behaviour as NalNl1BirthDateTime.
        /// </summary>
        [XmlIgnore]
        DateTime IGenericFittingDetails.BirthDate
        {
            get { return NalNl1BirthDateTime; }
        }
    }

    /// <summary>
    /// Adds nothing to the base class except the frequency list, which the base class reads through
    /// the overridden property.
    /// </summary>
    public class NalNl1SignalSpectrum : SignalSpectrumBase
    {
        protected override int[] Spectrumfrequencies
        {
            get { return spectrumfrequencies; }
        }

        /// <summary>
        /// The 21 ascending values, from 100 to 10000, follow the standard one-third-octave centre
        /// series. A single static array is shared by every instance.
        /// </summary>
        static readonly int[] spectrumfrequencies = 
        { 
            100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 
            6300, 8000, 10000 
        };
    }

}
