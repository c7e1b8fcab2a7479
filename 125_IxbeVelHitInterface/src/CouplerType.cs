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
		EarSimulator
	}
}
