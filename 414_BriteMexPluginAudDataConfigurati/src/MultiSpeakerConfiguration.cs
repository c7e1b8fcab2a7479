/*
 * Groups the multi-speaker routing settings: an on/off flag plus three channel configurations,
 * Channel1, Channel2 and TalkForward. Each channel is created once with its own subclass, which
 * sets that channel's speaker defaults. The constructor turns a change in any channel into a
 * notification with a channel-specific ID, so listeners can tell which one changed. Channel
 * setters copy data into the existing objects with Initialize, which keeps those subscriptions
 * attached.
 */
using System;
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	[TypeConverter(typeof(ExpandableObjectConverter<MultiSpeakerConfiguration, AudNotificationID>))]
	public class MultiSpeakerConfiguration :
		ExpandableOption<AudNotificationID>,
		IMultiSpeakerConfiguration
	{
		const bool useMultiSpeakerConfigurationDefault = false;
		bool useMultiSpeakerConfiguration
			= useMultiSpeakerConfigurationDefault;

		MultiSpeakerConfigurationOneChannel channel1 =
			new MultiSpeakerConfigurationChannel1();
		MultiSpeakerConfigurationOneChannel channel2 =
			new MultiSpeakerConfigurationChannel2();
		MultiSpeakerConfigurationOneChannel talkForward =
			new MultiSpeakerConfigurationTalkForward();


		public MultiSpeakerConfiguration() : base(AudNotificationID.MultispeakerConfiguration)
		{
			channel1.OptionsChanged += channel1_OptionsChanged;
			channel2.OptionsChanged += channel2_OptionsChanged;
			talkForward.OptionsChanged += talkForward_OptionsChanged;
		}

		/// <summary>
		/// TalkForward changes are reported under the Channel3 notification ID.
		/// </summary>
		private void talkForward_OptionsChanged(object sender, EventArgs e)
		{
			Notify(AudNotificationID.MultiSpeakerConfigurationChannel3);
		}

		void channel1_OptionsChanged(object sender, EventArgs e)
		{
			Notify(AudNotificationID.MultiSpeakerConfigurationChannel1);
		}

		void channel2_OptionsChanged(object sender, EventArgs e)
		{
			Notify(AudNotificationID.MultiSpeakerConfigurationChannel2);
		}

		[PropertyOrder(1)]
		[DefaultValue(useMultiSpeakerConfigurationDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public bool UseMultiSpeakerConfiguration
		{
			get { return useMultiSpeakerConfiguration; }
			set
			{
				SetAndNotify(ref useMultiSpeakerConfiguration, value,
					AudNotificationID.UseMultiSpeakerConfiguration);
			}
		}

		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public MultiSpeakerConfigurationOneChannel Channel1
		{
			get { return channel1; }
			set { channel1.Initialize(value); }
		}

		IMultiSpeakerConfigurationOneChannel IMultiSpeakerConfiguration.Channel1
		{
			get { return channel1; }
		}

		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public MultiSpeakerConfigurationOneChannel Channel2
		{
			get { return channel2; }
			set { channel2.Initialize(value); }
		}

		IMultiSpeakerConfigurationOneChannel IMultiSpeakerConfiguration.Channel2
		{
			get { return channel2; }
		}

		[GlobalizedProperty(Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		public MultiSpeakerConfigurationOneChannel TalkForward
		{
			get { return talkForward; }
			set { talkForward.Initialize(value); }
		}

		IMultiSpeakerConfigurationOneChannel IMultiSpeakerConfiguration.TalkForward
		{
			get { return talkForward; }
		}

		
		#region ICloneable Members

		/// <summary>
		/// Delegates to the base Clone helper, passing this object.
		/// </summary>
		public override object Clone()
		{
			return Clone(this);
		}

		#endregion ICloneable Members


	}
}
