/*
 * Declares the enumerations that describe a fitting: transducer, coupler, earpiece and
 * orientation. They are marked for data contract serialization. Each enum lists Unknown first, so
 * it has the value 0 and is what default(T) yields.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RearModel.Interface
{
	[DataContract]
	public enum Transducer
	{
		[EnumMember] Unknown,
		[EnumMember] InsertPhone,
		[EnumMember] Abr,
		[EnumMember] SoundField_0,
		[EnumMember] SoundField_45,
		[EnumMember] SoundField_90,
		[EnumMember] HeadPhone,
		[EnumMember] HA1,
		[EnumMember] HA2,
		[EnumMember] HDA200,
		[EnumMember] DD45,
		[EnumMember] EARTONEINSERT3A,
		[EnumMember] EARTONEINSERT5A,
		[EnumMember] C3,
		[EnumMember] ER3C,
		[EnumMember] ER4,
		[EnumMember] Generic,
		[EnumMember] Rec_HB3,
		[EnumMember] Rec_HB7,
		[EnumMember] Rec_HF6,
		[EnumMember] Rec_HG7,
		[EnumMember] Rec_HP9,
		[EnumMember] Rec_HF12,
		/// <summary>
		/// These aliases have no EnumMember attribute and reuse the values of existing members, so
		/// they add names without adding new values; ER3A equals EARTONEINSERT3A, and both are 11.
		/// </summary>
		UNKNOWN = Unknown,
		Undefined = Unknown,
		ER3A = EARTONEINSERT3A
	}

	/// <summary>
	/// Members take implicit consecutive values, so inserting a member before existing ones changes
	/// the numbers of those after it, which matters wherever the numeric value is stored.
	/// </summary>
	[DataContract]
	public enum Coupler
	{
		[EnumMember] Unknown,
		[EnumMember] HA1,
		[EnumMember] HA2,
		[EnumMember] AC40,
		[EnumMember] AC73,
		[EnumMember] DSM_v1,
		[EnumMember] ZwVerriegelt_v1,
		[EnumMember] Coupler_2cc,
		[EnumMember] Coupler_RECD,
		UNKNOWN = Unknown,
		Undefined = Unknown
	}

	[DataContract]
	public enum Earpiece
	{
		[EnumMember] Unknown,
		[EnumMember] FoamTip,
		[EnumMember] OwnMold,
		[EnumMember] FlexTip,
		[EnumMember] PowerDome,
		[EnumMember] Standard,
		[EnumMember] SMI,
		[EnumMember] Adult,
		[EnumMember] Pediatric,
		UNKNOWN = Unknown,
		Undefined = Unknown
	}

	/// <summary>
	/// Mixes angle values such as Degree_45 with style names such as BTE in one enum; each is a
	/// distinct value.
	/// </summary>
	[DataContract]
	public enum ReugOrientation
	{
		[EnumMember] Unknown,
		[EnumMember] Degree_0,
		[EnumMember] Degree_45,
		[EnumMember] Degree_90,
		[EnumMember] Vertical,
		[EnumMember] Horizontal90,
		[EnumMember] Horizontal180,
		[EnumMember] TIP,
		[EnumMember] BTE,
		[EnumMember] ITE,
		[EnumMember] Angled_35_deg,
		[EnumMember] Custom,
		[EnumMember] Short_Tube_Orientation,
		UNKNOWN = Unknown,
		Undefined = Unknown
	}
}
