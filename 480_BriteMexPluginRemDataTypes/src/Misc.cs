using System;
using System.Xml.Schema;
using System.Xml.Serialization;

using ComponentModel = System.ComponentModel;

using RemPlugin = BriteMex.Plugin.Rem;
using Rem200_1 = BriteMex.Data.RemHit.Rem200_1;
using Rem200_3 = BriteMex.Data.RemHit.Rem200_3;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;
using DataTypes = BriteMex.Plugin.Rem.DataTypes;
namespace BriteMex.Plugin.Rem.DataTypes
{	
	/// <summary>
	/// Specifies the client type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum ClientType : int
	{
		/// <summary>
		/// Specifies the client is a pediatric.
		/// </summary>
		Pediatric,
		/// <summary>
		/// Specifies the client is an adult.
		/// </summary>
		Adult,
		// names the REM configuration (477) uses
		[System.ComponentModel.Browsable(false)] Child = Pediatric,
		Unspecified = 2,
		[System.ComponentModel.Browsable(false)] UNKNOWN = Unspecified,
	}

    /// <summary>
    /// Specifies the aurality. 
    /// </summary>	
    [XmlType(Namespace = "BriteMex.Plugin.Rem")]
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum Aurality : int
    {
        /// <summary>
        /// Specifies monaural.
        /// </summary>
        Monaural,
        /// <summary>
        /// Specifies binaural.
        /// </summary>
        Binaural,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        [ComponentModel.Browsable(false)] Unilateral = Monaural,
        Nonlinear = 2, // the custom rule's amplification default (037)
        // names the REM configuration (477) uses
        [System.ComponentModel.Browsable(false)] BINAURAL = Binaural,
        [System.ComponentModel.Browsable(false)] monaural = Monaural,
        both = 3,
        Moderate = 4,
        Diotic = 5,
    }

	/// <summary>
	/// Specifies the compression type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum CompressionType : int
	{
		/// <summary>
		/// Specifies linear compression.
		/// </summary>
		Linear,
		/// <summary>
		/// Specifies non linear compression.
		/// </summary>
		NonLinear,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		[ComponentModel.Browsable(false)] CompressionType_Standard = NonLinear,
		[ComponentModel.Browsable(false)] Wdrc = NonLinear,
		[ComponentModel.Browsable(false)] Nonlinear = NonLinear, // the REM configuration (477)
		// names the REM configuration (477) uses
		COMPRESSION_TIKON,
	}

    /// <summary>
    /// Specifies the NAL1 client type for REIG/REAG
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNL1TargetType : int
    {
        /// <summary>
        /// Specifies REIG client type is selected.
        /// </summary>
        Reig,

        /// <summary>
        /// Specifies REAG client type is selected.
        /// </summary>
        Reag,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        NMultiplier,
        // names the REM configuration (477) uses
        Realear,
    }

    /// <summary>
    /// Specifies the NAL-NL2 client type for REIG/REAG
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNL2TargetType : int
    {
        /// <summary>
        /// Specifies REIG client type is selected.
        /// </summary>
        Reig,

        /// <summary>
        /// Specifies REAG client type is selected.
        /// </summary>
        Reag,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        InSitu,
        // names the REM configuration (477) uses
        Prescription,
    }
    
    /// <summary>
    /// Specifies the NAL-NL1 Tubing. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum NalNl1Tubing : int
	{
		/// <summary>
		/// Specifies the Libby.
		/// </summary>
		Libby4,
		/// <summary>
		/// Specifies the Libby.
		/// </summary>
		Libby3,
		/// <summary>
		/// Specifies the Horn.
		/// </summary>
		Cfa2Horn,
		/// <summary>
		/// Specifies the SteppedBore.
		/// </summary>
		Cfa3SteppedBore,

		/// <summary>
		/// These members have no doc comments; their values follow on from Cfa3SteppedBore, so
		/// inserting a member above them shifts their stored numbers.
		/// </summary>
		N13,
		/// <summary>
		/// The leading underscore lets a member name start with a digit, which C# identifiers
		/// cannot do.
		/// </summary>
		_6C5,
		_6C10,
		/// <summary>
		/// None comes last, so it is the highest value of this enum, not zero, and it is never the
		/// default.
		/// </summary>
		None,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		Auto_detect,
		// names the REM configuration (477) uses
		Thin,
	}
	
	/// <summary>
	/// Specifies the NAL1 Band width setting. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum NalNl1BandWidth : int
	{
		/// <summary>
		/// Specifies Broadband.
		/// </summary>
		Broadband,
		/// <summary>
		/// Specifies Narrowband.
		/// </summary>
		Narrowband,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		[ComponentModel.Browsable(false)] Wideband = Broadband,
		// names the REM configuration (477) uses
		NormalBandDesign = 2,
	}

	/// <summary>
	/// Specifies the NAL1 Venting Type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum NalNl1VentingType : int
	{
		/// <summary>
		/// Tight and Occluded come first, so Tight is zero and the default; _1mm through Open take
		/// the values after them.
		/// </summary>
		Tight,
		Occluded,
		/// <summary>
		/// Specifies the 1 mm.
		/// </summary>
		_1mm,
		/// <summary>
		/// Specifies the 2 mm.
		/// </summary>
		_2mm,
		/// <summary>
		/// Specifies the 3 mm.
		/// </summary>
		_3mm,
		/// <summary>
		/// Specifies open.
		/// </summary>
		Open,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		Turn_Home,
	}
	
	/// <summary>
	/// Specifies the NAL1 Limiting. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum NalNl1Limiting : int
	{
		/// <summary>
		/// Specifies Off.
		/// </summary>
		Off,
		/// <summary>
		/// Specifies WideBand.
		/// </summary>
		WideBand,
		/// <summary>
		/// Specifies MultiChannel.
		/// </summary>
		MultiChannel,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		Landing_Gain,
		// names the REM configuration (477) uses
		High,
	}

    /// <summary>
    /// Specifies the NAL1 No Of Channels. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl1NoOfChannelsType : int
    {
        /// <summary>
        /// Specifies the value 1.
        /// </summary>
        _1 = 1,
        /// <summary>
        /// Specifies the value 2.
        /// </summary>
        _2 = 2,
        /// <summary>
        /// Specifies the value 3.
        /// </summary>
        _3 = 3,
        /// <summary>
        /// Specifies the value 4.
        /// </summary>
        _4 = 4,
    }
    /// <summary>
    /// Specifies the NAL1 hearing aid type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl1HearingAidType : int
    {
        /// <summary>
        /// Specifies CIC type.
        /// </summary>
        CIC,
        /// <summary>
        /// Specifies ITC type.
        /// </summary>
        ITC,
        /// <summary>
        /// Specifies ITE type.
        /// </summary>
        ITE,
        /// <summary>
        /// Specifies BTE type.
        /// </summary>
        BTE,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Auto_detect,
        // names the REM configuration (477) uses
        BTEarHook,
    }
   
	/// <summary>
	/// Specifies the NAL1 orientation. 
	/// </summary>
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum NalNl1Orientation : int
	{
		/// <summary>
		/// Specifies orientation 0.
		/// </summary>
		_0,
		/// <summary>
		/// Specifies orientation 45.
		/// </summary>
		_45,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		Forehead_NAL,
		NeutralPosition,
		HearingProtector,
		// names the REM configuration (477) uses
		NonStandard,
		// names the REM configuration (477) uses
		SideAngle45 = _45,
		FreeField = 32768,
		// Names HlSplConversion (484) maps to the HL/SPL converter
		US = 32769,
		UK = 32770,
		// The PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
		PhysicallyStraight = 53248,
		In25mm = 53249,
	}

	/// <summary>
	/// Specifies the NAL1 RECD type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum NalNl1RECDType : int
	{
		/// <summary>
		/// Specifies predicted type.
		/// </summary>
		Predicted,
		/// <summary>
		/// Specifies measured type of HA1.
		/// </summary>
		MeasuredHa1,
		/// <summary>
		/// Specifies measured type of HA2.
		/// </summary>
		MeasuredHa2,
		// names 492 EnumUtil uses
		[ComponentModel.Browsable(false)] Ha1 = MeasuredHa1,
		[ComponentModel.Browsable(false)] Ha2 = MeasuredHa2,
		[ComponentModel.Browsable(false)] Hdt,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		NotApplicable,
		Default,
		Coupler,
		Cc,
		[ComponentModel.Browsable(false)] HA1_RECD = MeasuredHa1,
		[ComponentModel.Browsable(false)] HA2_RECD = MeasuredHa2,
		// names the REM configuration (477) uses
		User = 8,
		// names the REM configuration (477) uses
		IEC318_2cc = 32768,
		IEC711 = 32769,
		SpeechMap_2cc = 32770,
		// Names HlSplConversion (484) maps to the HL/SPL converter
		Auto = 32771,
		NBS9 = 32772,
		NBS9A = 32773,
		// The REM service interface's (489) names: the coupler; the ear no counterpart
		NalNl1Coupler = Coupler,
		NalNl1Ear = 53248,
		// The PMM external reporting data's (351) names of its fitting-rule settings (numbered types, no counterpart)
		Type0 = 53249,
		Type1 = 53250,
		Type2 = 53251,
	}

	/// <summary>
	/// Specifies the NAL1 Reference Position. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum NalNl1ReferencePosition : int
	{
		/// <summary>
		/// Specifies undisturbed field position.
		/// </summary>
		UndisturbedField,
		/// <summary>
		/// Specifies head surface position.
		/// </summary>
		HeadSurface
	}

    /// <summary>
    /// Specifies the NAL1 Transdurser type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl1Transducer : int
    {
        /// <summary>
        /// Specifies SupraAuralHeadphone.
        /// </summary>
        SupraAuralHeadphone,
        /// <summary>
        /// Specifies InsertEarphone.
        /// </summary>
        InsertEarphone,
        /// <summary>
        /// Specifies InsertEarphonePlusMold.
        /// </summary>
        InsertEarphonePlusMold,
        /// <summary>
        /// Specifies Loudspeaker.
        /// </summary>
        Loudspeaker,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Sim_2000,
        Ar01,
        Ar22,
        Ar22Uf3,
        Bone,
        Dd45,
        // names the REM configuration (477) uses
        Ipl28,
        // names the REM configuration (477) uses
        Headphone = SupraAuralHeadphone,
        InsertFoam = InsertEarphone,
        InsertMold = InsertEarphonePlusMold,
        SoundField = Loudspeaker,
        Tdh = SupraAuralHeadphone,
        InsertHa1 = 32769,
        InsertHa2 = 32770,
        LsCcIec = Loudspeaker,
        VEM3A = 32772,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        HA4 = 32773,
        ER3A = InsertEarphone,
        HA1 = InsertHa1,
        HA2 = InsertHa2,
        // The REM service interface's (489) names: the insert earphone; the others no counterpart
        INSR = InsertEarphone,
        HFCP = 53248,
        SUB = 53249,
        // The PMM external reporting data's (351) names of its fitting-rule settings: the ER-3A insert earphone; the others no counterpart
        ET3A = InsertEarphone,
        Adult = 53250,
        Pediatric = 53251,
        Unknown = 53252,
    }
    /// <summary>
    /// Specifies the NAL2 signal band width. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2BandWidth : int
    {
        /// <summary>
        /// Specifies Broadband.
        /// </summary>
        Broadband,

        /// <summary>
        /// Specifies Narrowband.
        /// </summary>
        Narrowband,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Yes,
        WidthTwo32,
        // names the REM configuration (477) uses
        [System.ComponentModel.Browsable(false)] NarrowBand = Narrowband,
    }

    /// <summary>
    /// Specifies the NAL2 client type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2ClientType : int
    {
        /// <summary>
        /// Specifies Adult.
        /// </summary>
        Adult,

        /// <summary>
        /// Specifies Pediatric.
        /// </summary>
        Pediatric,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        PostLingual,
        // names the REM configuration (477) uses
        Female,
        // names the REM configuration (477) uses: the client's age group (15 years and over, under 15)
        Elderly = Adult,
        Young = Pediatric,
    }

    /// <summary>
    /// Specifies the NAL2 compression speed. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2CompSpeed : int
    {
        /// <summary>
        /// Specifies slow speed.
        /// </summary>
        Slow,
        /// <summary>
        /// Specifies fast speed.
        /// </summary>
        Fast,
        /// <summary>
        /// Dual follows Fast as a third speed; reordering these members changes the integer each
        /// one is stored as.
        /// </summary>
        Dual,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Medium,
    }

    /// <summary>
    /// Specifies the NAL2 coupler type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Coupler : int
    {
        /// <summary>
        /// Specifies HA1 type.
        /// </summary>
        HA1,
        /// <summary>
        /// Specifies HA2 type.
        /// </summary>
        HA2,
        // names 492 EnumUtil uses
        [ComponentModel.Browsable(false)] Ha1 = HA1,
        [ComponentModel.Browsable(false)] Ha2 = HA2,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Coupler,
        Cc,
        // names the REM configuration (477) uses
        IHA_2cc,
        // names the REM configuration (477) uses
        IEC318_2cc = 32768,
        IEC711 = 32769,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        NBS9 = 32770,
        NBS9A = 32771,
        // The REM service interface's (489) names: the coupler; the ear no counterpart
        NalNl2Coupler = Coupler,
        NalNl2Ear = 53248,
        // The PMM external reporting data's (351) names of its fitting-rule settings: the ISO 60318 (2cc) coupler; the RECD no counterpart
        Iso60318 = IEC318_2cc,
        Recd = 53249,
    }

    /// <summary>
    /// Specifies the NAL2 default value. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2DefValues : int
    {
        /// <summary>
        /// Specifies Predicted type.
        /// </summary>
        Predicted,
        /// <summary>
        /// Specifies Client type.
        /// </summary>
        Client,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Yes,
        // names the REM configuration (477) uses
        Optimized,
    }

    /// <summary>
    /// Specifies the NAL2 earpiece type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Earpiece : int
    {
        /// <summary>
        /// Specifies FoamTip type.
        /// </summary>
        FoamTip,
        /// <summary>
        /// Specifies OwnMold type.
        /// </summary>
        OwnMold,
        // names 492 EnumUtil uses
        [ComponentModel.Browsable(false)] Tip = FoamTip,
        [ComponentModel.Browsable(false)] Mold = OwnMold,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Standard,
        Open,
        Earpiece,
        tiny,
        // names the REM configuration (477) uses
        NoTip,
        // names the REM configuration (477) uses
        InsertEarLarge = 32768,
        SoundTube = 32769,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        SlimTip = 32770,
        Hearing_Aid = 32771,
        // The REM service interface's (489) names (no counterpart)
        NalNl2EarpieceType2620 = 53248,
        NalNl2EarpieceType4157 = 53249,
        // The PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
        Adult = 53250,
        Pediatric = 53251,
    }

    /// <summary>
    /// Specifies the NAL2 client experience type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Experience : int
    {
        /// <summary>
        /// Specifies ExperiencedHearingAidUser type.
        /// </summary>
        ExperiencedHearingAidUser,
        /// <summary>
        /// Specifies NewHearingAidUser type.
        /// </summary>
        NewHearingAidUser,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Unknown,
        // names the REM configuration (477) uses
        [System.ComponentModel.Browsable(false)] New = NewHearingAidUser,
    }

    /// <summary>
    /// Specifies the NAL2 fitting mode. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Fitting : int
    {
        /// <summary>
        /// Specifies Unilateral type.
        /// </summary>
        Unilateral,
        /// <summary>
        /// Specifies Bilateral type.
        /// </summary>
        Bilateral,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        FullForward,
        // names the REM configuration (477) uses
        NAL,
    }

    /// <summary>
    /// Specifies the NAL2 fitting depth. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2FittingDepth : int
    {
        /// <summary>
        /// Specifies Standard type.
        /// </summary>
        Standard,
        /// <summary>
        /// Specifies Deep type.
        /// </summary>
        Deep,
        /// <summary>
        /// Specifies Shallow type.
        /// </summary>
        Shallow,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        [ComponentModel.Browsable(false)] Normal = Standard,
    }

    /// <summary>
    /// Specifies the NAL2 gender. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Gender : int
    {
        /// <summary>
        /// Specifies Unknown type.
        /// </summary>
        Unknown,
        /// <summary>
        /// Specifies Male type.
        /// </summary>
        Male,
        /// <summary>
        /// Specifies Female type.
        /// </summary>
        Female
    }
    /// <summary>
    /// Specifies the NAL2 hearing aid type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2HearingAidType : int
    {
        /// <summary>
        /// Specifies CIC type.
        /// </summary>
        CIC,
        /// <summary>
        /// Specifies ITC type.
        /// </summary>
        ITC,
        /// <summary>
        /// Specifies ITE type.
        /// </summary>
        ITE,
        /// <summary>
        /// Specifies BTE type.
        /// </summary>
        BTE,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Open,
    }

    /// <summary>
    /// Specifies the NAL2 language tonality. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Language : int
    {
        /// <summary>
        /// Specifies NonTonal type.
        /// </summary>
        NonTonal,
        /// <summary>
        /// Specifies Tonal type.
        /// </summary>
        Tonal,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        [ComponentModel.Browsable(false)] English = NonTonal,
    }

    /// <summary>
    /// Specifies the NAL2 limiting. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Limiting : int
    {
        /// <summary>
        /// Specifies Off type.
        /// </summary>
        Off,
        /// <summary>
        /// Specifies WideBand type.
        /// </summary>
        WideBand,
        /// <summary>
        /// Specifies MultiChannel type.
        /// </summary>
        MultiChannel,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        ThirdParty,
        // names the REM configuration (477) uses
        On,
    }


    /// <summary>
    /// Specifies the NAL2 selection. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNL2Selection : int
    {
        /// <summary>
        /// Specifies Insertion type.
        /// </summary>
        Insertion,
        /// <summary>
        /// Specifies Aided type.
        /// </summary>
        Aided,
        /// <summary>
        /// Specifies Coupler type.
        /// </summary>
        Coupler,
        /// <summary>
        /// Specifies Simulator type.
        /// </summary>
        Simulator,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        CalTarget,
        // names the REM configuration (477) uses
        None,
    }

    /// <summary>
    /// Specifies the NAL2 No Of Channels. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2NoOfChannelsType : int
    {
        /// <summary>
        /// Specifies the value 1.
        /// </summary>
        _1 = 1,
        /// <summary>
        /// Specifies the value 2.
        /// </summary>
        _2 = 2,
        /// <summary>
        /// Specifies the value 3.
        /// </summary>
        _3 = 3,
        /// <summary>
        /// Specifies the value 4.
        /// </summary>
        _4 = 4,
        /// <summary>
        /// Specifies the value 5.
        /// </summary>
        _5 = 5,
        /// <summary>
        /// Specifies the value 6.
        /// </summary>
        _6 = 6,
        /// <summary>
        /// Specifies the value 7.
        /// </summary>
        _7 = 7,
        /// <summary>
        /// Specifies the value 8.
        /// </summary>
        _8 = 8,
        /// <summary>
        /// Specifies the value 9.
        /// </summary>
        _9 = 9,
        /// <summary>
        /// Specifies the value 10.
        /// </summary>
        _10 = 10,
        /// <summary>
        /// Specifies the value 11.
        /// </summary>
        _11 = 11,
        /// <summary>
        /// Specifies the value 12.
        /// </summary>
        _12 = 12,
        /// <summary>
        /// Specifies the value 13.
        /// </summary>
        _13 = 13,
        /// <summary>
        /// Specifies the value 14.
        /// </summary>
        _14 = 14,
        /// <summary>
        /// Specifies the value 15.
        /// </summary>
        _15 = 15,
        /// <summary>
        /// Specifies the value 16.
        /// </summary>
        _16 = 16,
        /// <summary>
        /// Specifies the value 17.
        /// </summary>
        _17 = 17,
        /// <summary>
        /// Specifies the value 18.
        /// </summary>
        _18 = 18,
    }

    /// <summary>
    /// Specifies the NAL2 orientation. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Orientation : int
    {
        /// <summary>
        /// Specifies orientation 0.
        /// </summary>
        _0,
        /// <summary>
        /// Specifies orientation 45.
        /// </summary>
        _45,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        EarLevel,
        NeutralPosition,
        HearingProtector,
        // names the REM configuration (477) uses
        Seated,
        // names the REM configuration (477) uses
        SideAngle45 = _45,
        FreeField = 32768,
        Invalid = 32769,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        US = 32770,
        UK = 32771,
        // The PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
        RECD = 53248,
        Iso60818 = 53249,
    }

    /// <summary>
    /// Specifies the NAL2 RECD type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2RECDMeasurement : int
    {
        /// <summary>
        /// Specifies Predicted type.
        /// </summary>
        Predicted,
        /// <summary>
        /// Specifies Measured type.
        /// </summary>
        Measured,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        [ComponentModel.Browsable(false)] NotMeasured = Predicted,
        // names the REM configuration (477) uses
        [System.ComponentModel.Browsable(false)] Nonmeasured = Predicted,
    }

    /// <summary>
    /// Specifies the NAL2 Reference Position. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2ReferencePosition : int
    {
        /// <summary>
        /// Specifies undisturbed field position.
        /// </summary>
        UndisturbedField,
        /// <summary>
        /// Specifies head surface position.
        /// </summary>
        HeadSurface,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Calibration1,
        // names the REM configuration (477) uses
        BTE,
    }

    /// <summary>
    /// Specifies the NAL2 Transducer. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum NalNl2Transducer : int
    {
        /// <summary>
        /// Specifies SupraAure type.
        /// </summary>
        SupraAuralHeadphone,
        /// <summary>
        /// Specifies InsertEarphone type.
        /// </summary>
        InsertEarphone,
        /// <summary>
        /// Specifies InsertEarphonePlusMold type.
        /// </summary>
        InsertEarphonePlusMold,
        /// <summary>
        /// Specifies Loudspeaker type.
        /// </summary>
        Loudspeaker,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        ER3A,
        Ar01,
        Ar22Uf3,
        Bone,
        Dd45,
        // names the REM configuration (477) uses
        NAL_None,
        // names the REM configuration (477) uses
        Headphone = SupraAuralHeadphone,
        InsertFoam = InsertEarphone,
        InsertMold = InsertEarphonePlusMold,
        Tdh = SupraAuralHeadphone,
        InsertHa1 = 32769,
        InsertHa2 = 32770,
        LsCcIec = Loudspeaker,
        VEM3A = 32772,
        NAL_Insert_AmphenolSidePorts = 32773,
        // The REM service interface's (489) names: the insert earphone; the others no counterpart
        INS = InsertEarphone,
        HFC = 53248,
        SUB = 53249,
    }

    /// <summary>
    /// Specifies the DSL hearing aid type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslHearingAidType : int
    {
        /// <summary>
        /// Specifies BTE type.
        /// </summary>
        BTE = 0,
        /// <summary>
        /// Specifies ITC type.
        /// </summary>
        ITC = (int)RemHit200.THearingAidType.taitITC,
        /// <summary>
        /// Specifies ITE type.
        /// </summary>
        ITE = (int)RemHit200.THearingAidType.taitITE,
        /// <summary>
        /// Specifies Body type.
        /// </summary>
        BODY = (int)RemHit200.THearingAidType.taitBODY,
        /// <summary>
        /// Specifies CIC Deep type.
        /// </summary>
        CIC_DEEP = (int)RemHit200.THearingAidType.taitCICDeep,
        /// <summary>
        /// Specifies CIC Shallow type.
        /// </summary>
        CIC_SHALLOW = (int)RemHit200.THearingAidType.taitCICShallow,
        /// <summary>
        /// Specifies RITE type.
        /// </summary>
        RITE = (int)RemHit200.THearingAidType.taitRITE,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Digital = 100,
        // names the REM configuration (477) uses
        HEARING_AID_TYPE_CIC2 = 200,
    }

    /// <summary>
    /// Specifies the DSL No Of Channels. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslNoOfChannelsType : int
    {
        /// <summary>
        /// Specifies the value 2.
        /// </summary>
        _2 = 2,
        /// <summary>
        /// Specifies the value 3.
        /// </summary>
        _3 = 3,
        /// <summary>
        /// Specifies the value 4.
        /// </summary>
        _4 = 4,
        /// <summary>
        /// Specifies the value 5.
        /// </summary>
        _5 = 5,
        /// <summary>
        /// Specifies the value 6.
        /// </summary>
        _6 = 6,
        /// <summary>
        /// Specifies the value 7.
        /// </summary>
        _7 = 7,
        /// <summary>
        /// Specifies the value 8.
        /// </summary>
        _8 = 8,
        /// <summary>
        /// Specifies the value 9.
        /// </summary>
        _9 = 9,
        /// <summary>
        /// Specifies the value 10.
        /// </summary>
        _10 = 10,
        /// <summary>
        /// Specifies the value 11.
        /// </summary>
        _11 = 11,
        /// <summary>
        /// Specifies the value 12.
        /// </summary>
        _12 = 12,
        /// <summary>
        /// Specifies the value 13.
        /// </summary>
        _13 = 13,
        /// <summary>
        /// Specifies the value 14.
        /// </summary>
        _14 = 14,
        /// <summary>
        /// Specifies the value 15.
        /// </summary>
        _15 = 15,
        /// <summary>
        /// Specifies the value 16.
        /// </summary>
        _16 = 16,
        /// <summary>
        /// Specifies the value 17.
        /// </summary>
        _17 = 17,
    }

    /// <summary>
    /// Specifies the DSL output target. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslOutputTargetType : int
    {
        /// <summary>
        /// Specifies Rear type.
        /// </summary>
        Rear = 0,
        /// <summary>
        /// Specifies Reig type.
        /// </summary>
        Reig = (int)RemHit200.TOutputTarget.totREIG,
        /// <summary>
        /// Specifies Reag type.
        /// </summary>
        Reag = (int)RemHit200.TOutputTarget.totREAG,
        /// <summary>
        /// Specifies Sl type.
        /// </summary>
        Sl = (int)RemHit200.TOutputTarget.totSL,
    }

    /// <summary>
    /// Specifies the DSL program type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslProgramType : int
    {
        /// <summary>
        /// Specifies the type Quiet.
        /// </summary>
        Quiet,
        /// <summary>
        /// Specifies the type Noise.
        /// </summary>
        Noise,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        General,
        // names the REM configuration (477) uses
        PROGRAMTYPE_OMNI,
    }

    /// <summary>
    /// Specifies the DSL Reug orientation. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslReugOrientation : int
    {
        /// <summary>
        /// Specifies the SF0 type.
        /// </summary>
        SF0 = (int)RemHit200.TReugOrientation.rotSF0,
        /// <summary>
        /// Specifies the SF45 type.
        /// </summary>
        SF45 = (int)RemHit200.TReugOrientation.rotSF45,
        /// <summary>
        /// Specifies the SF90 type.
        /// </summary>
        SF90 = (int)RemHit200.TReugOrientation.rotSF90,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        [ComponentModel.Browsable(false)] At0 = SF0,
        [ComponentModel.Browsable(false)] At45 = SF45,
        [ComponentModel.Browsable(false)] At90 = SF90,
        Orientation_2cc = 100,
        // names the REM configuration (477) uses
        ORIENTATION_VERTICAL = 200,
        // names the REM configuration (477) uses
        FreeField = 32768,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        UK = 32769,
        US = 32770,
        Zero = SF0,
        // The PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
        Angled35Deg = 53248,
        ShortTubeOrientation = 53249,
        Custom = 53250,
    }
    
    /// <summary>
    /// Specifies the DSL RECD type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslRecdType : int
    {
        /// <summary>
        /// Specifies the Ha1Tip type.
        /// </summary>
        Ha1Tip = (int)RemHit200.TRECDType.recdHA1IT,
        /// <summary>
        /// Specifies the Ha2Tip type.
        /// </summary>
        Ha2Tip = (int)RemHit200.TRECDType.recdHA2IT,
        /// <summary>
        /// Specifies the Ha1Mold type.
        /// </summary>
        Ha1Mold = (int)RemHit200.TRECDType.recdHA1ITPlusMold,
        /// <summary>
        /// Specifies the Ha2Mold type.
        /// </summary>
        Ha2Mold = (int)RemHit200.TRECDType.recdHA2ITPlusMold,
        // names 492 EnumUtil uses (its free-field earpiece is the tip, its tip the mold)
        [ComponentModel.Browsable(false)] Ha1Ff = Ha1Tip,
        [ComponentModel.Browsable(false)] Ha2Ff = Ha2Tip,
        [ComponentModel.Browsable(false)] Ha1P = Ha1Mold,
        [ComponentModel.Browsable(false)] Ha2P = Ha2Mold,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        DslDefault = 100,
        DslCoupler2cc = 101,
        DslCoupler6cc = 102,
        DslSimulatedEar = 103,
        TDH50P_NS3 = 104,
        TDH50P_NS3_V2 = 105,
        TDH50P_OLIVE6 = 106,
        TDH50P_OLIVE6_V2 = 107,
        // names the REM configuration (477) uses
        TYPE_REFERENCE_AID = 200,
        // names the REM configuration (477) uses
        First20_RECD = 32768,
        IEC711RECD = 32769,
        IEC711RIS1 = 32770,
        IEC711SLM1 = 32771,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        DomeClosed = 32772,
        DomeOpen = 32773,
        ShellAdaptive = 32774,
        ShellFixed = 32775,
        // The REM service interface's (489) names (no counterpart)
        Ac20 = 53248,
        Ac40 = 53249,
        Ac7020 = 53250,
        Ac7040 = 53251,
        // The PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
        Adult = 53252,
        AdultRecd = 53253,
        Infant = 53254,
        InfantRecd = 53255,
    }

    /// <summary>
    /// Specifies the DSL Transducer. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslTransducer : int
    {
        /// <summary>
        /// Specifies the InsertTip type.
        /// </summary>
        InsertTip = (int)RemHit200.TTransducer.transERInsertIT,
        /// <summary>
        /// Specifies the InsertMold type.
        /// </summary>
        InsertMold = (int)RemHit200.TTransducer.transERInsertITPlusMold,
        /// <summary>
        /// Specifies the AbrTip type.
        /// </summary>
        AbrTip = (int)RemHit200.TTransducer.transERABRIT,
        /// <summary>
        /// Specifies the AbrMold type.
        /// </summary>
        AbrMold = (int)RemHit200.TTransducer.transERABRITPlusMold,
        /// <summary>
        /// Specifies the Tdh type.
        /// </summary>
        Tdh = (int)RemHit200.TTransducer.transERTDH,
        /// <summary>
        /// Specifies the Ls0 type.
        /// </summary>
        Ls0 = (int)RemHit200.TTransducer.transERLS0,
        /// <summary>
        /// Specifies the Ls45 type.
        /// </summary>
        Ls45 = (int)RemHit200.TTransducer.transERLS45,
        /// <summary>
        /// Specifies the Ls90 type.
        /// </summary>
        Ls90 = (int)RemHit200.TTransducer.transERLS90,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Transducer_Not_Specified = 100,
        Ar01 = 101,
        Ar01Uf3 = 102,
        Ar22a = 103,
        Ar22Uf3 = 104,
        Bone = 105,
        Dd45Dhh = 106,
        Dd45Neutral = 107,
        DtplusLound = 108,
        // names the REM configuration (477) uses
        INSERT_PHONE = 200,
        // names the REM configuration (477) uses
        FoamTip = InsertTip,
        EarMold = InsertMold,
        Bc50Bc100 = 32768,
        Domo802EarMoldPhone = 32769,
        Ear5 = 32770,
        EarMoldCustom = 32771,
        EarMoldPhone = 32772,
        FoamTipCustom = 32773,
        InsertHa1 = 32774,
        InsertHa2 = 32775,
        PhysicianPhone = 32776,
        Tdh49Headphone = Tdh,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        CCP1 = 32778,
        IER3A = 32779,
        EarmoldClosed = 32780,
        CosmeaClosed = 32781,
        ER3A = InsertTip,
        ER5 = Ear5,
        HA1 = InsertHa1,
        HA2 = InsertHa2,
        // The REM service interface's (489) names: the insert earphone; the others no counterpart
        INSR = InsertTip,
        AMP = 53248,
        HFCP = 53249,
        HFSUB = 53250,
        INTE = 53251,
        LFCP = 53252,
        LFSUB = 53253,
    }

    /// <summary>
    /// Specifies the DSL Venting Type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslVentingType : int
    {
        /// <summary>
        /// Specifies the None type.
        /// </summary>
        None = (int)RemHit200.TVentingType.vtoNone,
        /// <summary>
        /// Specifies the _1mm type.
        /// </summary>
        _1mm = (int)RemHit200.TVentingType.vto1mm,
        /// <summary>
        /// Specifies the _2mm type.
        /// </summary>
        _2mm = (int)RemHit200.TVentingType.vto2mm,
        /// <summary>
        /// Specifies the _3_5mm type.
        /// </summary>
        _3_5mm = (int)RemHit200.TVentingType.vto3P5mm,
        /// <summary>
        /// Specifies the Open type.
        /// </summary>
        Open = (int)RemHit200.TVentingType.vtoOpen,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        VentingType_DAEX = 100,
        // names the REM configuration (477) uses
        VENTINGTYPE_CLOSED = 200,
    }

    /// <summary>
    /// Specifies the custom coupler adapter. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CustomCouplerAdapter : int
    {
        /// <summary>
        /// Specifies HA1 type.
        /// </summary>
        HA1 = 0,
        /// <summary>
        /// Specifies HA2 type.
        /// </summary>
        HA2 = 1,
        [ComponentModel.Browsable(false)] Ha2 = HA2, // name 492 EnumUtil uses,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Coupler,
        Ear,
        // names the REM configuration (477) uses
        ReNCoupGlbblck = 200,
        // names the REM configuration (477) uses
        IEC318_2cc = 32768,
        Oem12 = 32769,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        NBS9 = 32770,
        NBS9A = 32771,
        // The PMM external reporting data's (351) names of its fitting-rule settings (numbered types, no counterpart)
        Type0 = 53248,
        Type1 = 53249,
    }

    /// <summary>
    /// Specifies the custom earpiece type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CustomEarpiece : int
    {
        /// <summary>
        /// Specifies FoamTip type.
        /// </summary>
        FoamTip = 0,
        /// <summary>
        /// Specifies OwnMold type.
        /// </summary>
        OwnMold = 1,
        [ComponentModel.Browsable(false)] Mold = OwnMold, // name 492 EnumUtil uses,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Closed,
        Standard,
        // names the REM configuration (477) uses
        SoundChord = 32768,
        SoundTube = 32769,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        ER3A = 32770,
        ER13A = 32771,
        // The PMM external reporting data's (351) names of its fitting-rule settings (numbered types, no counterpart)
        Type0 = 53248,
        Type1 = 53249,
    }

    /// <summary>
    /// Specifies the custom hearing aid type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CustomHearingAidType : int
    {
        /// <summary>
        /// Specifies BTE type.
        /// </summary>
        BTE = 0,
        /// <summary>
        /// Specifies ITC type.
        /// </summary>
        ITC = 1,
        /// <summary>
        /// Specifies ITE type.
        /// </summary>
        ITE = 2,
        /// <summary>
        /// Specifies Body type.
        /// </summary>
        BODY = 3,
        /// <summary>
        /// Specifies CIC Deep type.
        /// </summary>
        CIC_DEEP = 4,
        /// <summary>
        /// Specifies CIC Shallow type.
        /// </summary>
        CIC_SHALLOW = 5,
        /// <summary>
        /// Specifies RITE type.
        /// </summary>
        RITE = 7,
    }

    /// <summary>
    /// Specifies the custom No Of Channels. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CustomNoOfChannelsType : int
    {
        /// <summary>
        /// Specifies the value 2.
        /// </summary>
        _2 = 2,
        /// <summary>
        /// Specifies the value 3.
        /// </summary>
        _3 = 3,
        /// <summary>
        /// Specifies the value 4.
        /// </summary>
        _4 = 4,
        /// <summary>
        /// Specifies the value 5.
        /// </summary>
        _5 = 5,
        /// <summary>
        /// Specifies the value 6.
        /// </summary>
        _6 = 6,
        /// <summary>
        /// Specifies the value 7.
        /// </summary>
        _7 = 7,
        /// <summary>
        /// Specifies the value 8.
        /// </summary>
        _8 = 8,
        /// <summary>
        /// Specifies the value 9.
        /// </summary>
        _9 = 9,
        /// <summary>
        /// Specifies the value 10.
        /// </summary>
        _10 = 10,
        /// <summary>
        /// Specifies the value 11.
        /// </summary>
        _11 = 11,
        /// <summary>
        /// Specifies the value 12.
        /// </summary>
        _12 = 12,
        /// <summary>
        /// Specifies the value 13.
        /// </summary>
        _13 = 13,
        /// <summary>
        /// Specifies the value 14.
        /// </summary>
        _14 = 14,
        /// <summary>
        /// Specifies the value 15.
        /// </summary>
        _15 = 15,
        /// <summary>
        /// Specifies the value 16.
        /// </summary>
        _16 = 16,
        /// <summary>
        /// Specifies the value 17.
        /// </summary>
        _17 = 17,
    }

    /// <summary>
    /// Specifies the custom program type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CustomProgramType : int
    {
        /// <summary>
        /// Specifies the type Quiet.
        /// </summary>
        Quiet = 0,
        /// <summary>
        /// Specifies the type Noise.
        /// </summary>
        Noise = 1,
        Omnidirectional = 2, // the custom rule's program default (037)
    }

    /// <summary>
    /// Specifies the custom Reug orientation. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CustomReugOrientation : int
    {
        /// <summary>
        /// Specifies the SF0 type.
        /// </summary>
        SF0 = 0,
        /// <summary>
        /// Specifies the SF45 type.
        /// </summary>
        SF45 = 1,
        /// <summary>
        /// Specifies the SF90 type.
        /// </summary>
        SF90 = 2,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Ear,
        MinPft90,
        [ComponentModel.Browsable(false)] Zero = SF0,
        // Names HlSplConversion (484) maps to the HL/SPL converter
        US = 32768,
        UK = 32769,
        // The PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
        Angled35Deg = 53248,
        ShortTubeOrientation = 53249,
        Custom = 53250,
    }

    /// <summary>
    /// Specifies the custom Transducer. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CustomTransducer : int
    {
        /// <summary>
        /// Specifies the InsertTip type.
        /// </summary>
        InsertTip = 0,
        /// <summary>
        /// Specifies the InsertMold type.
        /// </summary>
        InsertMold = 1,
        /// <summary>
        /// Specifies the AbrTip type.
        /// </summary>
        AbrTip = 2,
        /// <summary>
        /// Specifies the AbrMold type.
        /// </summary>
        AbrMold = 3,
        /// <summary>
        /// Specifies the Tdh type.
        /// </summary>
        Tdh = 4,
        /// <summary>
        /// Specifies the Ls0 type.
        /// </summary>
        Ls0 = 5,
        /// <summary>
        /// Specifies the Ls45 type.
        /// </summary>
        Ls45 = 6,
        /// <summary>
        /// Specifies the Ls90 type.
        /// </summary>
        Ls90 = 7,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Broadband,
        Headphone,
        InvertedFonixSpeaker,
        InvertedOnsetSpeaker,
        NormalFonixSpeaker,
        NormalOnsetSpeaker,
        PhonakSpeaker,
        USASpeaker,
        // names the REM configuration (477) uses
        InsertHa1 = 32768,
        InsertHa2 = 32769,
        Ear5 = 32770,
        Bc50Bc100 = 32771,
    }

    /// <summary>
    /// Specifies the custom Venting Type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum CustomVentingType : int
    {
        /// <summary>
        /// Specifies the None type.
        /// </summary>
        None = 0,
        /// <summary>
        /// Specifies the _1mm type.
        /// </summary>
        _1mm = 1,
        /// <summary>
        /// Specifies the _2mm type.
        /// </summary>
        _2mm = 2,
        /// <summary>
        /// Specifies the _3_5mm type.
        /// </summary>
        _3_5mm = 3,
        /// <summary>
        /// Specifies the Open type.
        /// </summary>
        Open = 4,
    }
	
	/// <summary>
	/// Specifies a client. 
	/// </summary>	
	public enum Ear
	{
        /// <summary>
		/// Specifies the left ear client.
		/// </summary>
        Left,
		/// <summary>
		/// Specifies the right ear client.
		/// </summary>
		Right,
	}

    /// <summary>
    /// Specifies the Manual hearing aid type. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ManualHearingAidType : int
    {
        /// <summary>
        /// Specifies CIC type.
        /// </summary>
        CIC,
        /// <summary>
        /// Specifies ITC type.
        /// </summary>
        ITC,
        /// <summary>
        /// Specifies ITE type.
        /// </summary>
        ITE,
        /// <summary>
        /// Specifies BTE type.
        /// </summary>
        BTE,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Digital,
        // names the REM configuration (477) uses
        OpenEar,
    }

    /// <summary>
    /// Specifies the DSL verification format. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum DslVerificationFormat : uint
    {
        /// <summary>
        /// Specifies Rear type.
        /// </summary>
        Rear = (uint)RemHit200.TMeasurementBrowserData.mbgkRear,
        /// <summary>
        /// Specifies Reag type.
        /// </summary>
        Reag = (uint)RemHit200.TMeasurementBrowserData.mbgkREAG,
        /// <summary>
        /// Specifies Reig type.
        /// </summary>
        Reig = (uint)RemHit200.TMeasurementBrowserData.mbgkREIG,
        /// <summary>
        /// Specifies CouplerGain type.
        /// </summary>
        CouplerGain = (uint)RemHit200.TMeasurementBrowserData.mbgkCouplerGain,
        /// <summary>
        /// Specifies CouplerSpl type.
        /// </summary>
        CouplerSpl = (uint)RemHit200.TMeasurementBrowserData.mbgkCouplerSPL,
        /// <summary>
        /// Specifies Sl type.
        /// </summary>
        Sl = (uint)RemHit200.TMeasurementBrowserData.mbgkSL, 
	}

	/// <summary>
    /// Specifies the DSL4 transducer. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4Transducer
	{
        /// <summary>
        /// Specifies the xdER3 type.
        /// </summary>
        xdER3 = (int)RemHit200.TTransducer.xdER3,
        /// <summary>
        /// Specifies the xdTDH type.
        /// </summary>
        xdTDH = (int)RemHit200.TTransducer.xdTDH,
        /// <summary>
        /// Specifies the xdLS0 type.
        /// </summary>
        xdLS0 = (int)RemHit200.TTransducer.xdLS0,
        /// <summary>
        /// Specifies the xdLS45 type.
        /// </summary>
        xdLS45 = (int)RemHit200.TTransducer.xdLS45,
        /// <summary>
        /// Specifies the xdLS90 type.
        /// </summary>
        xdLS90 = (int)RemHit200.TTransducer.xdLS90,

        /// <summary>
        /// Specifies the xdER3Cust type.
        /// </summary>
        xdER3Cust = (int)RemHit200.TTransducer.xdER3Cust,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Ax01 = 100,
        Ax01Uf3 = 101,
        Bone = 102,
        Dd45Dhh = 103,
        Dd45Neutral = 104,
        DtplusLound = 105,
        ER2 = 106,
        // names the REM configuration (477) uses
        Insert = 200,
        // names the REM configuration (477) uses
        Ls0 = xdLS0,
        Ls45 = xdLS45,
        Ls90 = xdLS90,
        Domo802EarMoldPhone = 32768,
        EarMold = xdER3Cust,
        EarMoldPhone = 32770,
        FoamTip = xdER3,
        InsertHa1 = 32772,
        InsertHa2 = 32773,
        ResonancePhone = 32774,
        Tdh39HeadphoneFlat = xdTDH,
        Tdh41TDH50 = 32776,
		// Names HlSplConversion (484) maps to the HL/SPL converter
		IER3A = 32777,
		ER5 = 32778,
		CCP = 32779,
		Cosmea = 32780,
		EarmoldClosed = 32781,
		ER3A = xdER3,
		// The REM service interface's (489) names: the TDH 39 headphone; the others no counterpart
		TDH39 = xdTDH,
		AMP = 53248,
		ERIS = 53249,
		HFSUB = 53250,
		LFSUB = 53251,
		// The PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
		IP30 = 53252,
		Adult = 53253,
		ER3C = 53254,
		DD45 = 53255,
		C3 = 53256,
		Generic = 53257,
	}
	
    /// <summary>
    /// Specifies the DSL4 client type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4HAXformType
	{
		/// <summary>
		/// Specifies the Pred type.
		/// </summary>
		cHAXformPred = (int)RemHit200.THAXformType.cHAXformPred,
		/// <summary>
		/// Specifies the Meas type.
		/// </summary>
		cHAXformMeas = (int)RemHit200.THAXformType.cHAXformMeas,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		[ComponentModel.Browsable(false)] DEFAULT = cHAXformPred,
		// names the REM configuration (477) uses
		HAXformNone = 200,
	}
	
    /// <summary>
    /// Specifies the DSL4 transform type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4XformType
	{
		/// <summary>
		/// Specifies the Pred type.
		/// </summary>
		cXformPred = (int)RemHit200.TXformType.cXformPred,
		/// <summary>
		/// Specifies the Recd type.
		/// </summary>
		cXformRECD = (int)RemHit200.TXformType.cXformRECD,
		/// <summary>
		/// Specifies the Reur type.
		/// </summary>
		cXformREUR = (int)RemHit200.TXformType.cXformREUR,
		/// <summary>
		/// Specifies the Redd type.
		/// </summary>
		cXformREDD = (int)RemHit200.TXformType.cXformREDD,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		[ComponentModel.Browsable(false)] DEFAULT_NORMAL = cXformPred,
		// names the REM configuration (477) uses
		LIN = 200,
	}
    
    /// <summary>
    /// Specifies the DSL4 hearing aid type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4HearingAidType
	{
		/// <summary>
		/// Specifies the BTE type.
		/// </summary>
		BTE,
		/// <summary>
		/// Specifies the CIC type.
		/// </summary>
		CIC,
		/// <summary>
		/// Specifies the ITC type.
		/// </summary>
		ITC,
		/// <summary>
		/// Specifies the ITE type.
		/// </summary>
		ITE,
        /// <summary>
        /// Specifies the Body type.
        /// </summary>
        BODY,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		Digital,
	}
    /// <summary>
    /// Specifies the DSL4 acoustic input level. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4AccusticInputLevel
	{
		/// <summary>
		/// Specifies the _40 type.
		/// </summary>
		_40_dB = (int)RemHit200.TAccusticInputLevel.ail40_dB,
		/// <summary>
		/// Specifies the _45 type.
		/// </summary>
		_45_dB = (int)RemHit200.TAccusticInputLevel.ail45_dB,
		/// <summary>
		/// Specifies the _50 type.
		/// </summary>
		_50_dB = (int)RemHit200.TAccusticInputLevel.ail50_dB,
		/// <summary>
		/// Specifies the _55 type.
		/// </summary>
		_55_dB = (int)RemHit200.TAccusticInputLevel.ail55_dB,
		/// <summary>
		/// Specifies the _60 type.
		/// </summary>
		_60_dB = (int)RemHit200.TAccusticInputLevel.ail60_dB,
		/// <summary>
		/// Specifies the _65 type.
		/// </summary>
		_65_dB = (int)RemHit200.TAccusticInputLevel.ail65_dB,
		/// <summary>
		/// Specifies the _70 type.
		/// </summary>
		_70_dB = (int)RemHit200.TAccusticInputLevel.ail70_dB,
		/// <summary>
		/// Specifies the _75 type.
		/// </summary>
		_75_dB = (int)RemHit200.TAccusticInputLevel.ail75_dB,
		/// <summary>
		/// Specifies the _80 type.
		/// </summary>
		_80_dB = (int)RemHit200.TAccusticInputLevel.ail80_dB,
		/// <summary>
		/// Specifies the 85 type.
		/// </summary>
		_85_dB = (int)RemHit200.TAccusticInputLevel.ail85_dB,
		/// <summary>
		/// Specifies the _90 type.
		/// </summary>
		_90_dB = (int)RemHit200.TAccusticInputLevel.ail90_dB,
		/// <summary>
		/// Specifies the Avg speech.
		/// </summary>
		AvgSpeech = (int)RemHit200.TAccusticInputLevel.ailAvgSpeech,
		/// <summary>
		/// Specifies the Loud speech.
		/// </summary>
		LoudSpeech = (int)RemHit200.TAccusticInputLevel.ailLoudSpeech,
		/// <summary>
		/// Specifies the FFT stimuli.
		/// </summary>
		FFTStim = (int)RemHit200.TAccusticInputLevel.ailFFTStim,
        /// <summary>
        /// Specifies the NoData.
        /// </summary>
        NoData,
	}
    /// <summary>
    /// Specifies the DSL4 LTASS type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4LtassType
	{
		/// <summary>
		/// Specifies the DSL LTASS.
		/// </summary>
		cSpectDSL = (int)RemHit200.TLTASSType.cSpectDSL,
		/// <summary>
		/// Specifies the CM LTASS.
		/// </summary>
		cSpectCM = (int)RemHit200.TLTASSType.cSpectCM,
		/// <summary>
		/// Specifies the INT LTASS.
		/// </summary>
		cSpectINT = (int)RemHit200.TLTASSType.cSpectINT,
		/// <summary>
		/// Specifies the SOFT LTASS.
		/// </summary>
		cSpectSOFT = (int)RemHit200.TLTASSType.cSpectSOFT,
		/// <summary>
		/// Specifies the LOUD LTASS.
		/// </summary>
		cSpectLOUD = (int)RemHit200.TLTASSType.cSpectLOUD,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		Preferential = 100,
		// names the REM configuration (477) uses
		T66 = 200,
	}
    /// <summary>
    /// Specifies the DSL4 compression type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4CompType
	{
		/// <summary>
		/// Specifies the Lin type.
		/// </summary>
		cIOCompLin = (int)RemHit200.TCompType.cIOCompLin,
		/// <summary>
		/// Specifies the Curv type.
		/// </summary>
		cIOCompCurv = (int)RemHit200.TCompType.cIOCompCurv,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		[ComponentModel.Browsable(false)] CT_WDRC = cIOCompCurv,
	}
	/// <summary>
	/// Specifies the DSL4 IDR type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4IDRType
	{
		/// <summary>
		/// Specifies the Ext type.
		/// </summary>
		cIDRExt = (int)RemHit200.TIDRType.cIDRExt,
		/// <summary>
		/// Specifies the Norm type.
		/// </summary>
		cIDRNorm = (int)RemHit200.TIDRType.cIDRNorm,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		[ComponentModel.Browsable(false)] NormalIDR = cIDRNorm,
		// not chosen yet: the DSL4 parameters start at 0, 477's XML default (the serializer needs it a member)
		[ComponentModel.Browsable(false)] Undefined = 0,
	}
	
	/// <summary>
    /// Specifies the DSL4 maximum output target. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4MaxOType
	{
		/// <summary>
		/// Specifies the Pred type.
		/// </summary>
		cMaxOPred = (int)RemHit200.TMaxOType.cMaxOPred,
		/// <summary>
		/// Specifies the Meas type.
		/// </summary>
		cMaxOMeas = (int)RemHit200.TMaxOType.cMaxOMeas
	}
	/// <summary>
	/// Specifies the DSL4 orientation. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4Orientation
	{
		/// <summary>
		/// Specifies the 0 type.
		/// </summary>
		cAz0 = (int)RemHit200.TOrientation.cAz0,
		/// <summary>
		/// Specifies the 45 type.
		/// </summary>
		cAz45 = (int)RemHit200.TOrientation.cAz45,
		/// <summary>
		/// Specifies the 90 type.
		/// </summary>
		cAz90 = (int)RemHit200.TOrientation.cAz90,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		[ComponentModel.Browsable(false)] Zero = cAz0,
		[ComponentModel.Browsable(false)] FourtyFive = cAz45,
		[ComponentModel.Browsable(false)] Ninety = cAz90,
		Orientation_2cc = 100,
		// names the REM configuration (477) uses
		FreeField = 32768,
		// Names HlSplConversion (484) maps to the HL/SPL converter
		UK = 32769,
		US = 32770,
		// The PMM external reporting data's (351) names of its fitting-rule settings (no counterpart)
		In0mm = 53248,
		In25mm = 53249,
		PhysicallyStraight = 53250,
		// not chosen yet: the DSL4 parameters start at 0, 477's XML default (the serializer needs it a member)
		[ComponentModel.Browsable(false)] Undefined = 0,
	}
    
    /// <summary>
    /// Specifies the DSL4 prescription type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4PrescType
	{
		/// <summary>
		/// Specifies the linear type.
		/// </summary>
        Linear,
		/// <summary>
		/// Specifies the WDRC Fixed type.
		/// </summary>
        WDRCFix,
		/// <summary>
		/// Specifies the WDRC Var type.
		/// </summary>
        WDRCvar,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		DSL_v4,
		// names the REM configuration (477) uses
		PowerIn,
	}
	/// <summary>
	/// Specifies the DSL4 RECD type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum Dsl4RecdType
	{
		/// <summary>
		/// Specifies the Ha1 type.
		/// </summary>
		HA1 = (int)RemHit200.TRECDType.recdHA1IT,
		/// <summary>
		/// Specifies the Ha2 type.
		/// </summary>
		HA2 = (int)RemHit200.TRECDType.recdHA2IT,
		// names 492 EnumUtil uses
		[ComponentModel.Browsable(false)] Ha1 = HA1,
		[ComponentModel.Browsable(false)] Ha2 = HA2,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		Dsl4Default = 100,
		Dsl4Coupler = 101,
		// names the REM configuration (477) uses
		NoReDD = 200,
		// names the REM configuration (477) uses
		First20_RECD = 32768,
		SpeechMap_2cc = 32769,
		// Names HlSplConversion (484) maps to the HL/SPL converter
		NBS9 = 32770,
		NBS9A = 32771,
		// The REM service interface's (489) names: the coupler adapter (the DSL v4 coupler); the ear adapter no counterpart
		CouplerAdapter = Dsl4Coupler,
		EarAdapter = 53248,
		// The PMM external reporting data's (351) names of its fitting-rule settings (numbered types, no counterpart)
		Type0 = 53249,
		Type1 = 53250,
	}
    /// <summary>
    /// Specifies the DSL4 compression threshold. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum Dsl4HICompressionThreshold
    {
        /// <summary>
        /// Specifies the HIMin dB type.
        /// </summary>
        _IMin = (int)RemHit200.THICompressionThreshold.hictHIMin,
        /// <summary>
        /// Specifies the _40dB type.
        /// </summary>
        _40dB = (int)RemHit200.THICompressionThreshold.hict40dB,
        /// <summary>
        /// Specifies the _45dB type.
        /// </summary>
        _45dB = (int)RemHit200.THICompressionThreshold.hict45dB,
        /// <summary>
        /// Specifies the _50dB type.
        /// </summary>
        _50dB = (int)RemHit200.THICompressionThreshold.hict50dB,
        /// <summary>
        /// Specifies the _55dB type.
        /// </summary>
        _55dB = (int)RemHit200.THICompressionThreshold.hict55dB,
        /// <summary>
        /// Specifies the _60dB type.
        /// </summary>
        _60dB = (int)RemHit200.THICompressionThreshold.hict60dB,
        /// <summary>
        /// Specifies the _65dB type.
        /// </summary>
        _65dB = (int)RemHit200.THICompressionThreshold.hict65dB,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        [ComponentModel.Browsable(false)] CompressionThreshold_40dB = _40dB,
        // not chosen yet: the DSL4 parameters start at 0, 477's XML default (the serializer needs it a member)
        [ComponentModel.Browsable(false)] Undefined = 0,
    }

	/// <summary>
	/// Specifies the display line type. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum LineType : int
	{
		/// <summary>
		/// Specifies the solid lines.
		/// </summary>
		Solid,
		/// <summary>
		/// Specifies the dotted lines.
		/// </summary>
		Dotted,
	}

	/// <summary>
	/// Specifies the applied REDD. 
	/// </summary>	
	[ComponentModel.TypeConverter(typeof(LocalEnumTypeConverter))]
	public enum AppliedRedd
	{
		/// <summary>
        /// Specifies the average.
		/// </summary>
		Average,
		// names the fitting details of data versions 200_2 and 200_5 (478, 037) use
		No,
		Undefined,
		LowFreqOctaveBand,
		Manual,
		// names the REM configuration (477) uses
		[System.ComponentModel.Browsable(false)] None = No,
		[System.ComponentModel.Browsable(false)] REDD_NONE = No,
		EnableRedd = 5,
	}

    /// <summary>
    /// Specifies the applied UCL. 
    /// </summary>	
    [ComponentModel.TypeConverter(typeof(AppliedUCLEnumConverter))]
    public enum AppliedUcl
    {
        /// <summary>
        /// Specifies measured.
        /// </summary>
        Measured,

        /// <summary>
        /// Specifies predicted.
        /// </summary>
        Predicted,

        /// <summary>
        /// Specifies none.
        /// </summary>
        None,
        // names the fitting details of data versions 200_2 and 200_5 (478, 037) use
        Yes,
        [ComponentModel.Browsable(false)] Measured_UCL = Measured,
        Manual = 4,
        // names the REM configuration (477) uses
        Adult = 5,
        OpenLoop = 6,
        UCL_HIHG = 7,
    }
}
