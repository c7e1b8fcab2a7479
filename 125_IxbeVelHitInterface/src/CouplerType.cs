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
		[EnumMember] Undefined, [EnumMember] RIS, [EnumMember] Insitu, [EnumMember] Coupler, [EnumMember] Earmold, [EnumMember] None,
		// Names the HIT external reporting data provider (316) uses: the hearing-aid
		// (2cc) coupler, the occluded-ear simulator; the CIC coupler has no member (a code from 45056 up)
		Hac = TwoCcCoupler, Oeq = EarSimulator, [EnumMember] Zeq = 45056
    }
}
