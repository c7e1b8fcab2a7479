/*
 * Holds the settings of a custom fitting rule in the 200_5 format and exposes them both to XML
 * serialization and, through IGenericFittingDetails, to the Hl2Spl target-rule interfaces. Each
 * setting is a property backed by a field initialized from a default constant. The same constant
 * feeds the property's DefaultValue attribute, so XmlSerializer omits any value still equal to its
 * default. The explicit interface members convert the custom enums with the Hl2SplTypeConverters
 * extension methods and read the birth date through CustomBirthDateTime. FromFormat200_X only
 * passes through objects that are already of this class, and CustomSignalSpectrum supplies the
 * frequency list for the stored output spectrum.
 */
using NorsaVel.BinarySerializer;
using NorsaVel.GenericXmlSerializer;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Data.Common;
using BriteMex.Plugin.Rem.DataTypes;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using NoahBool = BriteMex.Data.RemHit.RemHit200.TNoahBool;
using Hl2Spl = ValdaVan.Modules.Common.Hl2Spl;
using BriteMex.Data.RemHit.Rem200_4;

//
// Successor of:
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_0_WIP
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_1
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_2
//
namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_5
{
    /// <summary>
    /// The empty namespace differs from the 200_5 namespace the other fitting-details classes
    /// declare, so this type's elements are written without a namespace.
    /// </summary>
    [XmlType(Namespace = "")]
    public class FittingDetailsCustom : FittingDetails_200_2.FittingDetailsBase, IGenericFittingDetails
    {
        /// <summary>
        /// Each default constant both initializes a backing field and appears in that property's
        /// DefaultValue attribute. A property left at its default is therefore omitted from the XML
        /// and, when read back, keeps the field initializer's value.
        /// </summary>
        public const DataTypes.ClientType customClientTypeDefault = 0;
        /// <summary>
        /// With a null default, CustomRuleId is left out of the XML until a rule id is assigned.
        /// </summary>
        public const String customRuleIdDefault = null;

        public const FittingDetails_200_2.Gender customGenderDefault = 0;
        /// <summary>
        /// Written in the same month/day/year form that the invariant short date pattern in
        /// CustomBirthDateTime produces, and used as the fallback that the CustomBirthDate setter
        /// passes to FixupDateString.
        /// </summary>
        public const String customBirthDateDefault = "01/01/1990";

        public const CustomVentingType customVentingTypeDefault = 0;
        public const DataTypes.Aurality customAmplificationDefault = DataTypes.Aurality.Nonlinear;
        public const CustomTransducer customTransducerDefault = 0;
        public const CustomHearingAidType customHearingAidTypeDefault = 0;
        public const Boolean customBoneConductionDefault = false;
        public const CustomReugOrientation customOrientationDefault = DataTypes.CustomReugOrientation.Zero;
        public const CustomProgramType customProgramTypeDefault = DataTypes.CustomProgramType.Omnidirectional;
        /// <summary>
        /// The setter below accepts any int as the channel count; nothing checks its range.
        /// </summary>
        public const int customNumberOfChannelsDefault = 17;
        public const CustomCouplerAdapter customCouplerAdapterDefault = DataTypes.CustomCouplerAdapter.Ear;
        public const CustomEarpiece customEarpieceDefault = 0;
        public const CompressionType customCompressionTypeDefault = CompressionType.Wdrc;
        public const AppliedRedd customAppliedReddDefault = AppliedRedd.Manual;
        public const AppliedUcl customAppliedUclDefault = DataTypes.AppliedUcl.Manual;

        /// <summary>
        /// Private default for PresentedLevelRms; while the property holds this value it is left
        /// out of the XML.
        /// </summary>
        private const int presentedLevelRmsDefault = -32767;

        /////////////////////////////////////////
        // Customer
        /////////////////////////////////////////
        [DefaultValue(customClientTypeDefault)]
        public ClientType CustomClientType
        {
            get { return customClientType; }
            set { customClientType = value; }
        }
        private ClientType customClientType = customClientTypeDefault;

        [DefaultValue(customRuleIdDefault)]
        public String CustomRuleId
        {
            get { return customRuleId; }
            set { customRuleId = value; }
        }
        private String customRuleId = customRuleIdDefault;

        /////////////////////////////////////////
        // History Profile
        /////////////////////////////////////////
        [DefaultValue(customGenderDefault)]
        [XmlIgnore]
        public FittingDetails_200_2.Gender CustomGender
        {
            get { return customGender; }
            set { customGender = value; }
        }
        private FittingDetails_200_2.Gender customGender = customGenderDefault;

        /// <summary>
        /// Every incoming string, including one read from XML, goes through the base
        /// FixupDateString with customBirthDateDefault as the fallback before it is stored.
        /// </summary>
        [DefaultValue(customBirthDateDefault)]
        [ConstantString(10)]
        public String CustomBirthDate
        {
            get { return customBirthDate; }
            set { customBirthDate = FittingDetails_200_2.FittingDetailsBase.FixupDateString(value, customBirthDateDefault); }
        }
        private String customBirthDate = customBirthDateDefault;

        /// <summary>
        /// Typed view over customBirthDate. It is excluded from XML so that the string property is
        /// the only serialized form.
        /// </summary>
        [XmlIgnore]
        public DateTime CustomBirthDateTime
        {
            get
            {
                // A null string yields DateTime.MinValue; otherwise the text is parsed with the
                // invariant culture, so "01/01/1990" becomes 1 January 1990, and text that cannot
                // be parsed throws FormatException.
                return (customBirthDate == null ? DateTime.MinValue : 
                    DateTime.Parse(customBirthDate, CultureInfo.InvariantCulture));
            }
            set
            {
                // Writes the invariant short date pattern, so 1 January 1990 becomes "01/01/1990";
                // unlike the CustomBirthDate setter, this path skips FixupDateString.
                customBirthDate = value.ToString("d", CultureInfo.InvariantCulture);
            }
        }

        /////////////////////////////////////////
        // Parameters
        /////////////////////////////////////////
        [DefaultValue(customVentingTypeDefault)]
        public CustomVentingType CustomVentingType
        {
            get { return customVentingType; }
            set { customVentingType = value; }
        }
        private CustomVentingType customVentingType = customVentingTypeDefault;

        [DefaultValue(customAmplificationDefault)]
        public DataTypes.Aurality CustomAmplification
        {
            get { return customAmplification; }
            set { customAmplification = value; }
        }
        private Aurality customAmplification = DataTypes.Aurality.Nonlinear;

        [DefaultValue(customTransducerDefault)]
        public CustomTransducer CustomTransducer
        {
            get { return customTransducer; }
            set { customTransducer = value; }
        }
        private CustomTransducer customTransducer = customTransducerDefault;
        
        [DefaultValue(customHearingAidTypeDefault)]
        public CustomHearingAidType CustomHearingAidType
        {
            get { return customHearingAidType; }
            set { customHearingAidType = value; }
        }
        private CustomHearingAidType customHearingAidType = customHearingAidTypeDefault;
        
        [DefaultValue(customBoneConductionDefault)]
        public Boolean CustomBoneConduction
        {
            get { return customBoneConduction; }
            set { customBoneConduction = value; }
        }
        private Boolean customBoneConduction = customBoneConductionDefault;

        [DefaultValue(customOrientationDefault)]
        public CustomReugOrientation CustomOrientation
        {
            get { return customOrientation; }
            set { customOrientation = value; }
        }
        private CustomReugOrientation customOrientation = customOrientationDefault;
        
        [DefaultValue(customProgramTypeDefault)]
        public CustomProgramType CustomProgramType
        {
            get { return customProgramType; }
            set { customProgramType = value; }
        }
        private CustomProgramType customProgramType = customProgramTypeDefault;

        [DefaultValue(customNumberOfChannelsDefault)]
        public int CustomNumberOfChannels
        {
            get { return customNumberOfChannels; }
            set { customNumberOfChannels = value; }
        }
        private int customNumberOfChannels = customNumberOfChannelsDefault;

        [DefaultValue(customCouplerAdapterDefault)]
        public CustomCouplerAdapter CustomCouplerAdapter
        {
            get { return customCouplerAdapter; }
            set { customCouplerAdapter = value; }
        }
        private CustomCouplerAdapter customCouplerAdapter = customCouplerAdapterDefault;

        [DefaultValue(customEarpieceDefault)]
        public CustomEarpiece CustomEarpiece
        {
            get { return customEarpiece; }
            set { customEarpiece = value; }
        }
        private CustomEarpiece customEarpiece = customEarpieceDefault;

        /// <summary>
        /// Maps the base class's coupler adapter and earpiece codes onto the custom enums, testing
        /// each argument on its own. A value that matches none of its tests leaves the related
        /// property unchanged; for example, (TCouplerAdapter_Ear, TEarpiece_Closed) sets Ear and
        /// Closed.
        /// </summary>
        public override void SetRecdType(TCouplerAdapter couplerAdapter, TEarpiece earPiece)
        {
            if (couplerAdapter == TCouplerAdapter.TCouplerAdapter_Coupler)
            {
                CustomCouplerAdapter = CustomCouplerAdapter.Coupler;
            }

            if (couplerAdapter == TCouplerAdapter.TCouplerAdapter_Ear)
            {
                CustomCouplerAdapter = CustomCouplerAdapter.Ear;
            }

            if (earPiece == TEarpiece.TEarpiece_Standard)
    	    {
    		    CustomEarpiece = CustomEarpiece.Standard;
    	    }

            if (earPiece == TEarpiece.TEarpiece_Closed)
        	{
        		CustomEarpiece = CustomEarpiece.Closed;
        	}
        }

        [DefaultValue(customCompressionTypeDefault)]
        public CompressionType CustomCompressionType
        {
            get { return customCompressionType; }
            set { customCompressionType = value; }
        }
        private CompressionType customCompressionType = customCompressionTypeDefault;

        [DefaultValue(customAppliedReddDefault)]
        public AppliedRedd CustomAppliedRedd
        {
            get { return customAppliedRedd; }
            set { customAppliedRedd = value; }
        }
        private AppliedRedd customAppliedRedd = customAppliedReddDefault;
        
        [DefaultValue(customAppliedUclDefault)]
        public AppliedUcl CustomAppliedUcl
        {
            get { return customAppliedUcl; }
            set { customAppliedUcl = value; }
        }
        private AppliedUcl customAppliedUcl = customAppliedUclDefault;

        // Output Spectrum
        public CustomSignalSpectrum SignalSpectrum
        {
            get { return signalSpectrum; }
            set { signalSpectrum = value; }
        }
        /// <summary>
        /// Created eagerly so that ShouldSerializeSignalSpectrum can read IsValid on a freshly
        /// built object.
        /// </summary>
        private CustomSignalSpectrum signalSpectrum = new CustomSignalSpectrum();

        /// <summary>
        /// XmlSerializer finds this method by the ShouldSerialize naming convention and writes
        /// SignalSpectrum only when its IsValid flag is NoahBool.True, so an invalid spectrum never
        /// reaches the XML.
        /// </summary>
        public bool ShouldSerializeSignalSpectrum()
        {
            return (signalSpectrum.IsValid == NoahBool.True);
        }

        // Presented Level Rms
        [DefaultValue(presentedLevelRmsDefault)]
        public int PresentedLevelRms
        {
            get { return presentedLevelRms; }
            set { presentedLevelRms = value; }
        }
        private int presentedLevelRms = presentedLevelRmsDefault;

        public SerializableVersion CustomVersionNumber
        {
            get { return customVersionNumber; }
            set { customVersionNumber = value; }
        }
        private SerializableVersion customVersionNumber = new Version(0, 0, 0, 0);

        //////////////////////////////////////////////
        // Converter
        //////////////////////////////////////////////
        ////            
        // from format 200.0, lowest version still in SUITE code base, to 200.5
        public static FittingDetailsCustom FromFormat200_X(Object fittingDetails)
        {
            if (fittingDetails is FittingDetailsCustom)
            {
                return (FittingDetailsCustom) fittingDetails;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The explicit IGenericFittingDetails members are read-only and excluded from XML. Each
        /// one converts afresh on every access and throws ArgumentOutOfRangeException when a custom
        /// enum holds a value the converter does not map.
        /// </summary>
        [XmlIgnore]
        Hl2Spl.TargetRuleTypes.Interface.Transducer IGenericFittingDetails.Transducer
        {
            get { return CustomTransducer.ToHl2SplTransducer(); }
        }
        [XmlIgnore]
        Hl2Spl.TargetRuleTypes.Interface.Coupler IGenericFittingDetails.Coupler
        {
            get { return CustomCouplerAdapter.ToHl2SplCouplerType(); }
        }
        [XmlIgnore]
        Hl2Spl.TargetRuleTypes.Interface.Earpiece IGenericFittingDetails.Earpiece
        {
            get { return CustomEarpiece.ToHl2SplEarpiece(); }
        }
        [XmlIgnore]
        Hl2Spl.TargetRuleTypes.Interface.ReugOrientation IGenericFittingDetails.ReugOrientation
        {
            get { return CustomOrientation.ToHl2SplReugOrientation(); }
        }
        
        /// <summary>
        /// Reads through CustomBirthDateTime, so a null birth date string reaches the interface as
        /// DateTime.MinValue.
        /// </summary>
        [XmlIgnore]
        DateTime IGenericFittingDetails.BirthDate
        {
            get { return CustomBirthDateTime; }
        }
    }

    ////////////////////////
    // CustomSignalSpectrum
    ////////////////////////
    public class CustomSignalSpectrum : FittingDetails_200_2.SignalSpectrumBase
    {
        /// <summary>
        /// 24 frequencies in Hz, ascending from 125 to 10000. They are held once in a static array
        /// that every CustomSignalSpectrum returns by reference, so changing an element would
        /// affect all instances.
        /// </summary>
        private static readonly int[] spectrumfrequencies = new int[]
        {
            125,
            160,
            200,
            250,
            315,
            400,
            500,
            630,
            750,
            800,
            1000,
            1250,
            1500,
            1600,
            2000,
            2500,
            3000,
            3150,
            4000,
            5000,
            6000,
            6300,
            8000,
            10000
        };

        /// <summary>
        /// The override through which SignalSpectrumBase obtains the frequency list for a
        /// custom-rule spectrum.
        /// </summary>
        protected override int[] Spectrumfrequencies
        {
            get { return spectrumfrequencies; }
        }
    }
}
