/*
 * Channel 1 routing, which defaults to the front-left speaker on and the front-right speaker off,
 * and writes each flag out only when it differs from that default.
 */
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public sealed class MultiSpeakerConfigurationChannel1 :
		MultiSpeakerConfigurationOneChannel
	{
		const bool frontLeftDefault = true;
		const bool FrontRightDefault = false;


		public MultiSpeakerConfigurationChannel1() : base()
		{
			// Turns the channel's default speaker on after the base constructor has run.
			FrontLeft = true;
		}

		[DefaultValue(frontLeftDefault)]
		public override bool FrontLeft
		{
			get	{	return base.FrontLeft;	}
			set	{	base.FrontLeft = value;	}
		}

		/// <summary>
		/// Returns true only when front-left is off, so the default value is not written.
		/// </summary>
		public override bool ShouldSerializeFrontLeft()
		{
			return (base.FrontLeft != frontLeftDefault);
		}

		[DefaultValue(FrontRightDefault)]
		public override bool FrontRight
		{
			get	{	return base.FrontRight;	}
			set	{	base.FrontRight = value;	}
		}

		public override bool ShouldSerializeFrontRight()
		{
			return (base.FrontRight != FrontRightDefault);
		}
	}
}
