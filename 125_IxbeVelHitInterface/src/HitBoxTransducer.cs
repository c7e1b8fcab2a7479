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
		TelecoilSweep = TeleCoil,
		// hit-reporting: names the HIT external reporting data provider (316) uses: the speaker;
		// an external transducer has no member (a code from 45056 up)
		Speaker = FrontSpeaker, [DataMember] External = 45056
    }
}
