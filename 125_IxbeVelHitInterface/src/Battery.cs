using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	/// <summary>
	/// Unknown is the zero value and so the default; the numbers after the chemistry name are size
	/// designations.
	/// </summary>
	[DataContract]
	public enum Battery
	{
		[EnumMember]
		Unknown,
		[EnumMember]
		NoBattery,
		[EnumMember]
		Other,
		[EnumMember]
		ZinkAir_5,
		[EnumMember]
		ZinkAir_10,
		[EnumMember]
		ZinkAir_13,
		[EnumMember]
		ZinkAir_312,
		[EnumMember]
		ZinkAir_675,
		[EnumMember]
		Mercury_5,
		[EnumMember]
		Mercury_10,
		[EnumMember]
		Mercury_13,
		[EnumMember]
		Mercury_312,
		[EnumMember]
		Mercury_675,
		[EnumMember]
		ShortCircuit
	}
}
