/*
 * Talk-forward variant with both front speakers on by default: the constructor sets them true, and
 * DefaultValue(true) and inverted ShouldSerialize methods match that default.
 */
using System.ComponentModel;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public sealed class MultiSpeakerConfigurationTalkForward : MultiSpeakerConfigurationOneChannel
	{
		public MultiSpeakerConfigurationTalkForward()
		{
			this.FrontRight = true;
			this.FrontLeft = true;
		}

		private const bool FrontLeftDefault = true;
		[DefaultValue(true)]
		public override bool FrontLeft
		{
			get => base.FrontLeft;
			set => base.FrontLeft = value;
		}
		public override bool ShouldSerializeFrontLeft()
		{
			// Inverted from the base: false returns true and is written, while true is omitted and
			// reloads as true through the constructor.
			return !this.FrontLeft;
		}

		private const bool FrontRightDefault = true;
		[DefaultValue(true)]
		public override bool FrontRight
		{
			get => base.FrontRight;
			set => base.FrontRight = value;
		}
		public override bool ShouldSerializeFrontRight()
		{
			return !this.FrontRight;
		}
	}
}
