using System.ComponentModel;
using System.Xml.Serialization;
using NoahCompression = NorsaVel.BinarySerializer.Compression;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Rem_200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.RemHit200;
using TNoahBool = BriteMex.Data.RemHit.RemHit200.TNoahBool;
using TNoahBoolConverter = BriteMex.Data.RemHit.RemHit200.TNoahBoolConverter;

namespace BriteMex.Data.RemHit.Rem200_4
{
    #region Enums

    #region TCouplerAdapter

    /// <summary>
    /// Unknown is hidden by the converter, so it is not offered as a choice, though it remains the
    /// zero value a fresh field starts with.
    /// </summary>
    [TypeConverter(typeof(CouplerAdapterTypeConverter))]
    public enum TCouplerAdapter
    {
        Unknown = 0,
        HA1 = 1,
        HA2 = 2,
        ADAPTER1 = HA1, // names the VSM/REM probe coupler data (506) use
        ADAPTER2 = HA2,
        Ha1 = HA1, // names the REM plug-in's EnumUtil (492) uses
        Ha2 = HA2,
        Other = 3,
        // coupler adapters the fitting details of data version 200_2 (478) name
        NAA = 4,
        NAA_CA1_0006 = 5,
        cOneCCAdapter = 6,
        cNotApplicable = 7,
        // and those of 200_5 (037)
        TCouplerAdapter_Coupler = 8,
        TCouplerAdapter_Ear = 9,
        // and those the REM storage (479) resets to
        Unspecified = Unknown,
        Off = 10,
        CAccelerating = 11, // the REM configuration's (477) coupler adapter default
        // names the REM configuration (477) uses
        CUndefined = Unknown,
        IEC318_2cc = 32768,
        IEC711RECD = 32769,
        OEM12 = 32770,
        // The two RECD coupler adapters the REM RECD logic (482) knows (no counterpart)
        caHouseBuilt = 32771,
        caGRASFColoured = 32772,
        // Names the IMC command handler (486) uses
        None = Unknown,
        NonOccluded = 40960,
        Occluded = 40961,
        // Names the IMC2 command handler (487) uses
        NoAdapter = Off,
        // Names the IMC2 command handler (487) uses (an adapter with microphone-location correction, no counterpart)
        MLECoupler = 40970,
        // The REM print objects' (498) name of the unset adapter
        _0a = Unknown,
        // The REM service interface's (489) names: no adapter, the 2cc coupler; the IEC 60126 adapter no counterpart
        CA_None = Unknown,
        nullCouplerAdapter = Unknown,
        Coupler2cm3 = IEC318_2cc,
        _IEC60126_4 = 28672,
        // The PMM external reporting data's (351) names, in the order its RECD parser pairs them with the PMM RECD model's (unknown, HA1, HA2)
        _WP = Unknown,
        _IS = HA1,
        _DS = HA2,
    }

    /// <summary>
    /// Built on the Enumx base so the hidden-value handling matches the other enum converters in
    /// these session types.
    /// </summary>
    public class CouplerAdapterTypeConverter : EnumTypeConverter
    {
        public CouplerAdapterTypeConverter() : base(typeof (Enumx))
        {
            Hide(TCouplerAdapter.Unknown);
        }
    }

    #endregion

    #region TEarpiece

    /// <summary>
    /// Unknown is hidden from choice lists by the converter but stays the zero value of an unset
    /// field.
    /// </summary>
    [TypeConverter(typeof(EarpieceTypeConverter))]
    public enum TEarpiece
    {
        Unknown = 0,
        Tip = 1,
        Mold = 2,
        EARPIECE10 = 3, // the probe's coupler earpiece (506)
        FreeField = 4, // the free-field earpiece the REM plug-in's EnumUtil (492) names
        // earpieces the fitting details of data version 200_2 (478) name
        Standard = 5,
        tiny = 6,
        cThinTube = 7,
        cSlimTip = 8,
        TDH50P = 9,
        TDH50_NS50 = 10,
        // and those of 200_5 (037)
        TEarpiece_Standard = Standard,
        TEarpiece_Closed = 11,
        // and those the REM storage (479) resets to
        Unspecified = Unknown,
        SlimL5 = 12,
        CRic = 13, // the REM configuration's (477) earpiece default
        // names the REM configuration (477) uses; None: no earpiece chosen (477 RemMeasurement and 489 read it as UNDEFINED/Et_None)
        UNDEFINED = Unknown,
        None = Unknown,
        InsertEarLarge = 32769,
        SoundTube = 32770,
        // The earpiece of the house-built coupler the REM RECD logic (482) names (no counterpart)
        epA10MS77 = 32771,
        // Names the IMC command handler (486) uses
        PinnaCompensation = 40960,
        RegularEarpiece = 40961,
        // Names the IMC2 command handler (487) uses
        EarMold = Mold,
        SoundHose = SoundTube,
        // The REM print objects' (498) name of the unset earpiece
        _0a = Unknown,
        // The REM service interface's (489) names: none; the two earphone types no counterpart
        Et_None = Unknown,
        Type2620 = 28672,
        Type4157 = 28673,
        // The PMM external reporting data's (351) names, in the order its RECD parser pairs them with the PMM RECD model's (unknown, tip, mold)
        _any = Unknown,
        _Cerumshield = Tip,
        _one_13 = Mold,
    }

    public class EarpieceTypeConverter : EnumTypeConverter
    {
        public EarpieceTypeConverter() : base(typeof (Enumx))
        {
            Hide(TEarpiece.Unknown);
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// The namespace must differ from every other version so the XML serializer can tell the
    /// session versions apart.
    /// </summary>
    [XmlType(Namespace = nameSpace)] // Needed to match namespace for XmlElement
    [XmlRoot(Namespace = nameSpace)] // Needed to match namespace for XmlElement
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class RemSession : Rem200_3.RemSession, IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:rem200_4";

        #region Authorable

        private TCouplerAdapter recdCouplerAdapter;

        /// <summary>
        /// The field has no initializer, so a new instance holds Unknown (0) while the declared
        /// default is HA2; serialization omits only HA2, so Unknown is always written.
        /// </summary>
        [DefaultValue(TCouplerAdapter.HA2)]
        public TCouplerAdapter RecdCouplerAdapter
        {
            get { return recdCouplerAdapter; }
            set { recdCouplerAdapter = value; }
        }

        private TEarpiece recdEarpiece;

        /// <summary>
        /// As with the adapter, a new instance holds Unknown (0), not the declared default Tip, so
        /// Unknown is always written and Tip is left out.
        /// </summary>
        [DefaultValue(TEarpiece.Tip)]
        public TEarpiece RecdEarpiece
        {
            get { return recdEarpiece; }
            set { recdEarpiece = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the same instance when the input is already this version; callers must not
        /// assume they get a copy.
        /// </summary>
        public static RemSession FromFormat200_X(Rem200.RemSession format200)
        {
            var rem200_4 = format200 as RemSession;
            if (rem200_4 != null)
                return rem200_4;
            rem200_4 = new RemSession();
            rem200_4.Initialize(format200);
            return rem200_4;
        }

        /// <summary>
        /// Upgrades any older session in place. The base chain copies the older fields first, then
        /// version-specific repairs run on the copied data.
        /// </summary>
        protected internal override void Initialize(Rem200.RemSession format200)
        {
            var rem200_4 = format200 as RemSession;
            if (rem200_4 != null)
            {
                // Trivial case. Exactly the same object. No conversion needed.
                Helper.CopyElements(this, rem200_4, typeof (RemSession));
                return;
            }
            // The repair runs only for input from the Rem200_1 family, after the base copy has
            // filled the measurements it corrects.
            base.Initialize(format200);
            if (format200 is Rem200_1.RemSession)
                FixupTNoahBool();
        }

        /// <summary>
        /// Covers every measurement that carries a MeasCond: the two single curves and each entry
        /// of the four lists. A new curve list added later needs its own loop here or its flag
        /// stays wrong.
        /// </summary>
        private void FixupTNoahBool()
        {
            // When converting from Ext1 format, it initialized a default value for bool type values.
            // The value was always false (0)! This is wrong, so here we just fix them up.
            FixupTNoahBool(REUR);
            FixupTNoahBool(REOR);
            foreach (TFreqMeas measurement in REIR)
                FixupTNoahBool(measurement);
            foreach (TFreqMeas measurement in REAR)
                FixupTNoahBool(measurement);
            foreach (CurveWithExtension measurement in NoiseReduction)
                FixupTNoahBool(measurement.FreqMeas);
            foreach (DynamicCurveWithExtension measurement in FreeStyle)
                FixupTNoahBool(measurement.FreqMeas);
        }

        private void FixupTNoahBool(TFreqMeas measurement)
        {
            measurement.MeasCond.UseRECoupler = TNoahBoolConverter.Fixup(measurement.MeasCond.UseRECoupler);
        }

        #endregion

        #region IFriendlyConverter

        /// <summary>
        /// Conversion goes through the implicit operator on the XML type, which builds a new XML
        /// object.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (Rem200_4XML.RemSession) this;
        }

        #endregion
    }
}
