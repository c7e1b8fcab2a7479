/*
 * Channel 2 routing, which defaults to the front-right speaker on and the front-left speaker off,
 * and writes each flag out only when it differs from that default.
 */
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public sealed class MultiSpeakerConfigurationChannel2 :
		MultiSpeakerConfigurationOneChannel
	{
		const bool FrontLeftDefault = false;
		const bool FrontRightDefault = true;


		public MultiSpeakerConfigurationChannel2() : base()
		{
			// Turns the channel's default speaker on after the base constructor has run.
			FrontRight = true;
		}

		[DefaultValue(FrontLeftDefault)]
		public override bool FrontLeft
		{
			get	{	return base.FrontLeft;	}
			set	{	base.FrontLeft = value;	}
		}

		public override bool ShouldSerializeFrontLeft()
		{
			return (base.FrontLeft != FrontLeftDefault);
		}

		[DefaultValue(FrontRightDefault)]
		public override bool FrontRight
		{
			get	{	return base.FrontRight;	}
			set	{	base.FrontRight = value;	}
		}

		/// <summary>
		/// Returns true only when front-right is off, so the default value is not written.
		/// </summary>
		public override bool ShouldSerializeFrontRight()
		{
			return (base.FrontRight != FrontRightDefault);
		}
	}
}
