using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RearModel.Interface
{
	/// <summary>
	/// Unknown is the first member, so it is the default value of each enum here.
	/// </summary>
	[DataContract]
	public enum Transducer
	{
		[EnumMember] Unknown,
		[EnumMember] InsertPhone,
		[EnumMember] Abr,
		[EnumMember] SoundField_0,
		[EnumMember] SoundField_45,
		[EnumMember] SoundField_90,
		[EnumMember] HeadPhone
	}

	[DataContract]
	public enum Coupler
	{
		[EnumMember] Unknown,
		[EnumMember] HA1,
		[EnumMember] HA2
	}

	[DataContract]
	public enum Earpiece
	{
		[EnumMember] Unknown,
		[EnumMember] FoamTip,
		[EnumMember] OwnMold
	}

	/// <summary>
	/// Each member is a fixed angle; serialized by name through EnumMember.
	/// </summary>
	[DataContract]
	public enum ReugOrientation
	{
		[EnumMember] Unknown,
		[EnumMember] Degree_0,
		[EnumMember] Degree_45,
		[EnumMember] Degree_90
	}
}
