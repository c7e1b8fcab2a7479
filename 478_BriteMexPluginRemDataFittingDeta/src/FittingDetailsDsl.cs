/*
 * Holds a set of fitting options as XML-serializable properties, most of them paired with a public
 * constant that their DefaultValue attribute repeats, so the XML serializer can leave out members
 * still at that value. SetRecdType, an override from FittingDetailsBase, maps a coupler adapter
 * and earpiece pair onto DslRecdType. The explicit IGenericFittingDetails members translate the
 * stored enums through Hl2SplTypeConverters for callers that only see the generic interface.
 * DslSignalSpectrum gives the spectrum base class its frequency list.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Data.RemHit;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    /// <summary>
    /// An empty namespace keeps the element written for this type unqualified in the XML.
    /// </summary>
    [XmlType(Namespace = "") ]
    public class FittingDetailsDsl : FittingDetailsBase, IGenericFittingDetails
    {
        public const ClientType dslClientTypeDefault = ClientType.Adult;
        /// <summary>
        /// The attribute only guides serialization and never assigns the field; dslClientType has
        /// no initializer, so a new instance holds the enum's zero member until something sets it.
        /// </summary>
        [DefaultValue(ClientType.Adult)]
        public ClientType DslClientType
        {
            get { return dslClientType; }
            set { dslClientType = value; }
        }
        private ClientType dslClientType;

        /// <summary>
        /// Excluded from XML, so this value is neither written nor read, and a deserialized
        /// instance keeps the field's zero value.
        /// </summary>
        [DefaultValue(Gender.Unknown)]
        [XmlIgnore]
        public Gender DslGender {
            get { return dslGender; }
            set { dslGender = value; }
        }
        public const Gender dslGenderDefault = Gender.Unknown;
        private Gender dslGender;

        /// <summary>
        /// The invariant short-date form "MM/dd/yyyy" is 10 characters long, the same as the length
        /// given to ConstantString and as the default "01/01/1990".
        /// </summary>
        [DefaultValue(dslBirthDateDefault)]
        [ConstantString(10)]
        public string DslBirthDate
        {
            get { return dslBirthDate; }
            // Every incoming string, including one supplied by the deserializer, goes through the
            // base class's FixupDateString together with the default, so the stored text is
            // whatever that helper returns.
            set { dslBirthDate = FixupDateString(value, dslBirthDateDefault); }
        }
        private string dslBirthDate = dslBirthDateDefault;
        public const string dslBirthDateDefault = "01/01/1990";
        [XmlIgnore]
        public DateTime DslBirthDateTime
        {
            // A null string yields DateTime.MinValue; otherwise the text is parsed month first
            // with the invariant culture, so "01/01/1990" becomes 1 January 1990, and text that
            // does not parse makes DateTime.Parse throw.
            get { return dslBirthDate == null ? DateTime.MinValue : DateTime.Parse(dslBirthDate, CultureInfo.InvariantCulture); }
            // The invariant "d" format writes month/day/year and drops the time of day, e.g. 5
            // March 2010 at 14:00 becomes "03/05/2010"; this path skips FixupDateString.
            set { dslBirthDate = value.ToString("d", CultureInfo.InvariantCulture); }
        }

        [DefaultValue(DslVentingType.VentingType_DAEX)]
        public DslVentingType DslVentingType
        {
            get { return dslVentingType; }
            set { dslVentingType = value; }
        }
        public const DslVentingType dslVentingTypeDefault = DslVentingType.VentingType_DAEX;
        private DslVentingType dslVentingType;

        public const Aurality dslAmplificationDefault = Aurality.Binaural;
        [DefaultValue(Aurality.Binaural)]
        public Aurality DslAmplification
        {
            get { return dslAmplification; }
            set { dslAmplification = value; }
        }
        private Aurality dslAmplification = dslAmplificationDefault;

        public const DslTransducer dslTransducerDefault = DslTransducer.Transducer_Not_Specified;
        [DefaultValue(DslTransducer.Transducer_Not_Specified)]
        public DslTransducer DslTransducer
        {
            get { return dslTransducer; }
            set { dslTransducer = value; }
        }
        private DslTransducer dslTransducer;

        public const DslHearingAidType dslHearingAidTypeDefault = DslHearingAidType.Digital;
        [DefaultValue(DslHearingAidType.Digital)]
        public DslHearingAidType DslHearingAidType
        {
            get { return dslHearingAidType; }
            set { dslHearingAidType = value; }
        }
        private DslHearingAidType dslHearingAidType = dslHearingAidTypeDefault;

        public const bool dslBoneConductionDefault = false;
        [DefaultValue(dslBoneConductionDefault)]
        public bool DslBoneConduction
        {
            get { return dslBoneConduction; }
            set { dslBoneConduction = value; }
        }
        private bool dslBoneConduction;

        public const DslReugOrientation dslOrientationDefault = DslReugOrientation.Orientation_2cc;
        [DefaultValue(DslReugOrientation.Orientation_2cc)]
        public DslReugOrientation DslOrientation
        {
            get { return dslOrientation; }
            set { dslOrientation = value; }
        }
        private DslReugOrientation dslOrientation;

        public const ReferencePosition dslReferencePositionDefault = ReferencePosition.MeasurementPoint;
        [DefaultValue(ReferencePosition.MeasurementPoint)]
        public ReferencePosition DslReferencePosition
        {
            get { return dslReferencePosition; }
            set { dslReferencePosition = value; }
        }
        private ReferencePosition dslReferencePosition = dslReferencePositionDefault;

        public const DslProgramType dslProgramTypeDefault = DslProgramType.General;
        [DefaultValue(DslProgramType.General)]
        public DslProgramType DslProgramType
        {
            get { return dslProgramType; }
            set { dslProgramType = value; }
        }
        private DslProgramType dslProgramType;

        /// <summary>
        /// Stored as given, with no range check on the channel count.
        /// </summary>
        [DefaultValue(dslNumberOfChannelsDefault)]
        public int DslNumberOfChannels
        {
            get { return dslNumberOfChannels; }
            set { dslNumberOfChannels = value; }
        }
        public const int dslNumberOfChannelsDefault = 17;
        private int dslNumberOfChannels = dslNumberOfChannelsDefault;

        [DefaultValue(DslRecdType.TDH50P_OLIVE6)]
        public DslRecdType DslRecdType
        {
            get { return dslRecdType; }
            set { dslRecdType = value; }
        }
        public const DslRecdType dslRecdTypeDefault = DslRecdType.TDH50P_OLIVE6;
        private DslRecdType dslRecdType = dslRecdTypeDefault;
        /// <summary>
        /// Only four adapter and earpiece pairs change DslRecdType; any other combination leaves
        /// the current value in place. The conditions exclude one another, so at most one
        /// assignment runs, e.g. NAA_CA1_0006 with TDH50_NS50 gives TDH50P_OLIVE6_V2.
        /// </summary>
        public override void SetRecdType(TCouplerAdapter couplerAdapter, TEarpiece earPiece)
        {
            
            if (couplerAdapter == TCouplerAdapter.NAA && earPiece == TEarpiece.TDH50P) DslRecdType = DslRecdType.TDH50P_NS3;
            if (couplerAdapter == TCouplerAdapter.NAA && earPiece == TEarpiece.TDH50_NS50) DslRecdType = DslRecdType.TDH50P_NS3_V2;

            if (couplerAdapter == TCouplerAdapter.NAA_CA1_0006 && earPiece == TEarpiece.TDH50P) DslRecdType = DslRecdType.TDH50P_OLIVE6;
            if (couplerAdapter == TCouplerAdapter.NAA_CA1_0006 && earPiece == TEarpiece.TDH50_NS50) DslRecdType = DslRecdType.TDH50P_OLIVE6_V2;
        }

        public const CompressionType dslCompressionTypeDefault = CompressionType.CompressionType_Standard;
        [DefaultValue(CompressionType.CompressionType_Standard)]
        public CompressionType DslCompressionType
        {
            get { return dslCompressionType; }
            set { dslCompressionType = value; }
        }
        private CompressionType dslCompressionType = dslCompressionTypeDefault;

        public const AppliedRedd dslAppliedReddDefault = AppliedRedd.No;
        [DefaultValue(AppliedRedd.No)]
        public AppliedRedd DslAppliedRedd {
            get { return dslAppliedRedd; }
            set { dslAppliedRedd = value; }
        }
        private AppliedRedd dslAppliedRedd;

        public const AppliedUcl dslAppliedUclDefault = AppliedUcl.Yes;
        [DefaultValue(AppliedUcl.Yes)]
        public AppliedUcl DslAppliedUcl
        {
            get { return dslAppliedUcl; }
            set { dslAppliedUcl = value; }
        }
        private AppliedUcl dslAppliedUcl = dslAppliedUclDefault;

        public DslSignalSpectrum SignalSpectrum
        {
            get { return signalSpectrum; }
            set { signalSpectrum = value; }
        }
        private DslSignalSpectrum signalSpectrum = new DslSignalSpectrum();

        /// <summary>
        /// The XML serializer calls ShouldSerializeSignalSpectrum by name, so the spectrum element
        /// is written only when IsValid is nbTrue; SignalSpectrum must not be null because IsValid
        /// is read from it directly.
        /// </summary>
        public bool ShouldSerializeSignalSpectrum()
        {
            return signalSpectrum.IsValid == RemHit200.TNoahBool.nbTrue;
        }

        /// <summary>
        /// Explicit implementations are reachable only through IGenericFittingDetails, and
        /// XmlIgnore keeps these derived values out of the XML, since they are recomputed from the
        /// stored properties on each read.
        /// </summary>
        [XmlIgnore]
        ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer IGenericFittingDetails.Transducer
        {
            get {  return Hl2SplTypeConverters.ToHl2SplTransducer(DslTransducer); }
        }

        [XmlIgnore]
        Coupler IGenericFittingDetails.Coupler
        {
            // Coupler and Earpiece are both derived from DslRecdType, so a call to SetRecdType
            // changes both at once.
            get { return Hl2SplTypeConverters.ToHl2SplCouplerType(DslRecdType); }
        }

        [XmlIgnore]
        Earpiece IGenericFittingDetails.Earpiece
        {
            get { return Hl2SplTypeConverters.ToHl2SplEarpiece(DslRecdType);}
        }

        [XmlIgnore]
        ReugOrientation IGenericFittingDetails.ReugOrientation
        {
            get { return Hl2SplTypeConverters.ToHl2SplReugOrientation(DslOrientation); }
        }

        [XmlIgnore]
        DateTime IGenericFittingDetails.BirthDate {
            // Uses the same parsing as DslBirthDateTime, so a null date string reaches callers as
            // DateTime.MinValue.
            get { return DslBirthDateTime; }
        }
    }

    /// <summary>
    /// Supplies the frequency list through the Spectrumfrequencies override; all other spectrum
    /// handling lives in SignalSpectrumBase.
    /// </summary>
    public class DslSignalSpectrum : SignalSpectrumBase
    {
        /// <summary>
        /// Holds 24 entries in ascending order; the array is static and returned by reference, so
        /// every instance shares it and it must not be modified.
        /// </summary>
        private static readonly int[] spectrumfrequencies = new[] { 125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000, 10000};
        protected override int[] Spectrumfrequencies {
            get { return spectrumfrequencies; }
        }
    }
}
