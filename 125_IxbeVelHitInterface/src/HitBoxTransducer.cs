using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	/// <summary>
	/// Members carry DataMember rather than EnumMember.
	/// </summary>
	[DataContract]
	public enum HitBoxTransducer
	{
		[DataMember]
		FrontSpeaker,
		[DataMember]
		BackSpeaker,
		[DataMember]
		TeleCoil,
		// names the HIT free-style parser (317) uses
		[DataMember] ComTest, [DataMember] Headphone, [DataMember] Receiver,
		// name the HIT presentation (319) uses
		TelecoilSweep = TeleCoil
    }
}
