/*
 * Holds on/off monitoring switches per channel for tone and for speech, plus talk back, all
 * starting on. Each channel switch has two names: the Channel form, visible under
 * VisibleWithAsteraOrDemo and serialized, and the Stimulus or Masking form, visible under
 * VisibleWithSparc and XML-ignored. Both names read one field, and the alias setters call the main
 * property so the notification still fires. The speech setters raise the same tone IDs, so a
 * listener cannot tell a tone change from a speech change by its ID.
 */
using BriteMex.Utility;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	[TypeConverter(typeof(ExpandableObjectConverter<MonitoringV1, AudNotificationID>))]
	public class MonitoringV1 : ExpandableOption<AudNotificationID>, IMonitoring
	{
		public MonitoringV1()
			:
			base(AudNotificationID.Unspecified)
		{
		}

		/// <summary>
		/// Initialized with the literal true, which equals channel1EnabledToneDefault, so the
		/// DefaultValue holds for a new object.
		/// </summary>
		private bool channel1EnabledTone = true;
		private const bool channel1EnabledToneDefault = true;

		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[DefaultValue(channel1EnabledToneDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("Channel1Tone", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettingsMonitor)]
		public bool Channel1EnabledTone
		{
			get => this.channel1EnabledTone;
			set => this.SetAndNotify(ref this.channel1EnabledTone, value, AudNotificationID.Channel1EnabledTone);
		}

		/// <summary>
		/// Shares channel1EnabledTone with Channel1EnabledTone; only the visibility rule differs,
		/// so each setup sees one name for the same switch.
		/// </summary>
		[XmlIgnore]
		[PropertyVisible(typeof(VisibleWithSparc))]
		[DefaultValue(channel1EnabledToneDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("StimulusChannelTone", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool StimulusChannelEnabledTone
		{
			get => this.channel1EnabledTone;
			set => this.Channel1EnabledTone = value;
		}


		private bool channel2EnabledTone = true;
		private const bool channel2EnabledToneDefault = true;

		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[DefaultValue(channel2EnabledToneDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("Channel2Tone", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettingsMonitor)]
		public bool Channel2EnabledTone
		{
			get => this.channel2EnabledTone;
			set => this.SetAndNotify(ref this.channel2EnabledTone, value, AudNotificationID.Channel2EnabledTone);
		}

		[XmlIgnore]
		[PropertyVisible(typeof(VisibleWithSparc))]
		[DefaultValue(channel2EnabledToneDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("MaskingStimulus2ChannelTone", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool MaskingChannelEnabledTone
		{
			get => this.channel2EnabledTone;
			set => this.Channel2EnabledTone = value;
		}


		/// <summary>
		/// The speech fields also start true, matching their DefaultValue constants.
		/// </summary>
		private bool channel1EnabledSpeech = true;
		private const bool channel1EnabledSpeechDefault = true;

		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[DefaultValue(channel1EnabledSpeechDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("Channel1Speech", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettingsMonitor)]
		public bool Channel1EnabledSpeech
		{
			get => this.channel1EnabledSpeech;
			// Uses Channel1EnabledTone as its ID, so speech and tone changes on channel 1 look the
			// same to listeners.
			set => this.SetAndNotify(ref this.channel1EnabledSpeech, value, AudNotificationID.Channel1EnabledTone);
		}

		[XmlIgnore]
		[PropertyVisible(typeof(VisibleWithSparc))]
		[DefaultValue(channel1EnabledSpeechDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("StimulusChannelSpeech", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool StimulusChannelEnabledSpeech
		{
			get => this.channel1EnabledSpeech;
			set => this.Channel1EnabledSpeech = value;
		}

		private bool channel2EnabledSpeech = true;
		private const bool channel2EnabledSpeechDefault = true;

		[PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
		[DefaultValue(channel2EnabledSpeechDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("Channel2Speech", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettingsMonitor)]
		public bool Channel2EnabledSpeech
		{
			get => this.channel2EnabledSpeech;
			// Uses Channel2EnabledTone, the same ID as the channel 2 tone switch.
			set => this.SetAndNotify(ref this.channel2EnabledSpeech, value, AudNotificationID.Channel2EnabledTone);
		}

		[XmlIgnore]
		[PropertyVisible(typeof(VisibleWithSparc))]
		[DefaultValue(channel2EnabledSpeechDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("MaskingStimulus2ChannelSpeech", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool MaskingChannelEnabledSpeech
		{
			get => this.channel2EnabledSpeech;
			// Routing through Channel2EnabledSpeech makes the alias notify too.
			set => this.Channel2EnabledSpeech = value;
		}

		private bool talkBackEnabled = true;
		private const bool talkBackEnabledDefault = true;

		/// <summary>
		/// TalkBackEnabled has no PropertyVisible attribute, unlike every other property in this
		/// class.
		/// </summary>
		[DefaultValue(talkBackEnabledDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("TalkBack", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool TalkBackEnabled
		{
			get => this.talkBackEnabled;
			set => this.SetAndNotify(ref this.talkBackEnabled, value, AudNotificationID.TalkBackEnabled);
		}

		/// <summary>
		/// Passes itself, typed as MonitoringV1, to the base Clone overload.
		/// </summary>
		public override object Clone()
		{
			return this.Clone(this as MonitoringV1);
		}
	}
}
