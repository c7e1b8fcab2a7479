using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	/// <summary>
	/// Unknown is the zero value and default.
	/// </summary>
	[DataContract]
	public enum CouplerType
	{
		[EnumMember]
		Unknown,
		[EnumMember]
		TwoCcCoupler,
		[EnumMember]
		EarSimulator,
		// names the HIT parsers (317, 318) use
		[EnumMember] Undefined, [EnumMember] RIS, [EnumMember] Insitu, [EnumMember] Coupler, [EnumMember] Earmold, [EnumMember] None
    }
}
