using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	/// <summary>
	/// Members carry EnumMember.
	/// </summary>
	[DataContract]
	public enum HitBoxTransducer
	{
		[EnumMember]
		FrontSpeaker,
		[EnumMember]
		BackSpeaker,
		[EnumMember]
		TeleCoil,
		// names the HIT free-style parser (317) uses
		[EnumMember] ComTest, [EnumMember] Headphone, [EnumMember] Receiver,
		// name the HIT presentation (319) uses
		TelecoilSweep = TeleCoil,
		// Names the HIT external reporting data provider (316) uses: the speaker;
		// an external transducer has no member (a code from 45056 up)
		Speaker = FrontSpeaker, [EnumMember] External = 45056
    }
}
