/*
 * Holds on/off monitoring switches for channel 1, channel 2 and talk back. Each is hidden by the
 * Invisible rule and starts on. StimulusChannelEnabled and MaskingChannelEnabled are XML-ignored
 * second names for the two channel switches. Every change goes through SetAndNotify with an
 * AudNotificationID. Unlike MonitoringV1, this class does not implement IMonitoring.
 */
using BriteMex.Utility;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	[TypeConverter(typeof(ExpandableObjectConverter<MonitoringV0, AudNotificationID>))]
	public class MonitoringV0 : ExpandableOption<AudNotificationID>
	{
		public MonitoringV0()
			:
			base(AudNotificationID.Unspecified)
		{
		}

		/// <summary>
		/// Starts true, matching channel1EnabledDefault and the DefaultValue, so a file that omits
		/// the element reloads as on.
		/// </summary>
		private bool channel1Enabled = channel1EnabledDefault;
		private const bool channel1EnabledDefault = true;

		[PropertyVisible(typeof(Invisible))]
		[DefaultValue(channel1EnabledDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("Channel1", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettingsMonitor)]
		public bool Channel1Enabled
		{
			get => this.channel1Enabled;
			// Raises Channel1EnabledTone, the same ID that MonitoringV1 uses for its channel 1
			// tone switch.
			set => this.SetAndNotify(ref this.channel1Enabled, value, AudNotificationID.Channel1EnabledTone);
		}

		[XmlIgnore]
		[PropertyVisible(typeof(Invisible))]
		[DefaultValue(channel1EnabledDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("StimulusChannel", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool StimulusChannelEnabled
		{
			get => this.channel1Enabled;
			// Setting through Channel1Enabled, not the field, makes the alias raise the
			// notification as well.
			set => this.Channel1Enabled = value;
		}


		private bool channel2Enabled = channel2EnabledDefault;
		private const bool channel2EnabledDefault = true;

		[PropertyVisible(typeof(Invisible))]
		[DefaultValue(channel2EnabledDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("Channel2", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettingsMonitor)]
		public bool Channel2Enabled
		{
			get => this.channel2Enabled;
			// Raises Channel2EnabledTone, the ID shared with MonitoringV1's channel 2 tone switch.
			set => this.SetAndNotify(ref this.channel2Enabled, value, AudNotificationID.Channel2EnabledTone);
		}

		[XmlIgnore]
		[PropertyVisible(typeof(Invisible))]
		[DefaultValue(channel2EnabledDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("MaskingStimulus2Channel", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool MaskingChannelEnabled
		{
			get => this.channel2Enabled;
			// Goes through Channel2Enabled so the change is notified; XmlIgnore keeps the value
			// from being written twice.
			set => this.Channel2Enabled = value;
		}

		private bool talkBackEnabled = talkBackEnabledDefault;
		private const bool talkBackEnabledDefault = true;

		[PropertyVisible(typeof(Invisible))]
		[DefaultValue(talkBackEnabledDefault)]
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("TalkBack", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public bool TalkBackEnabled
		{
			get => this.talkBackEnabled;
			set => this.SetAndNotify(ref this.talkBackEnabled, value, AudNotificationID.TalkBackEnabled);
		}

		/// <summary>
		/// Passes itself, typed as MonitoringV0, to the base Clone overload.
		/// </summary>
		public override object Clone()
		{
			return this.Clone(this as MonitoringV0);
		}
	}
}
