/*
 * Holds five on/off speaker outputs for one channel, front left, front right and sockets 3 to 5,
 * each reporting changes through SetAndNotify with no ID, on BasicNotification. The front outputs
 * use ShouldSerialize methods to decide whether they are written, and the sockets use
 * DefaultValue(false). The properties and ShouldSerialize methods are virtual so subclasses can
 * change the defaults.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// XmlInclude lists the subclasses so XmlSerializer can write and read them where this base
	/// type is declared.
	/// </summary>
	[XmlInclude(typeof(MultiSpeakerConfigurationChannel1))]
	[XmlInclude(typeof(MultiSpeakerConfigurationChannel2))]
	[XmlInclude(typeof(MultiSpeakerConfigurationTalkForward))]
	[TypeConverter(typeof(ExpandableConverter <MultiSpeakerConfigurationOneChannel, BasicNotification>))]
	public class MultiSpeakerConfigurationOneChannel : ExpandableOption<BasicNotification>, IMultiSpeakerConfigurationOneChannel
	{
		public MultiSpeakerConfigurationOneChannel()
			:
			base(BasicNotification.Unspecified)
		{
		}

		private bool frontLeft;
		private const bool FrontLeftDefault = false;
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("FrontLeft", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public virtual bool FrontLeft
		{
			get => frontLeft;
			// This SetAndNotify overload takes no ID, so listeners learn that an output changed
			// but not which one.
			set => this.SetAndNotify(ref frontLeft, value);
		}
		/// <summary>
		/// XmlSerializer writes FrontLeft only when this returns true, so only an on value is
		/// stored. An omitted element reloads as the field's default, false.
		/// </summary>
		public virtual bool ShouldSerializeFrontLeft()
		{
			return this.FrontLeft;
		}

		private bool frontRight;
		private const bool FrontRightDefault = false;
		[TypeConverter(typeof(OnOffConverter))]
		[GlobalizedProperty("FrontRight", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public virtual bool FrontRight
		{
			get => frontRight;
			set => this.SetAndNotify(ref frontRight, value);
		}
		public virtual bool ShouldSerializeFrontRight()
		{
			return this.FrontRight;
		}

		private bool socket3;

		private const bool Socket3Default = false;
		/// <summary>
		/// For the sockets, DefaultValue(false) gives the same rule: an off value is not written
		/// and reloads as false.
		/// </summary>
		[TypeConverter(typeof(OnOffConverter))]
		[DefaultValue(false)]
		[GlobalizedProperty("Socket3", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public virtual bool Socket3
		{
			get => this.socket3;
			set => this.SetAndNotify(ref this.socket3, value);
		}

		private bool socket4;

		private const bool Socket4Default = false;
		[TypeConverter(typeof(OnOffConverter))]
		[DefaultValue(false)]
		[GlobalizedProperty("Socket4", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public virtual bool Socket4
		{
			get => this.socket4;
			set => this.SetAndNotify(ref this.socket4, value);
		}

		private bool socket5;

		private const bool Socket5Default = false;
		[TypeConverter(typeof(OnOffConverter))]
		[DefaultValue(false)]
		[GlobalizedProperty("Socket5", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public virtual bool Socket5
		{
			get => this.socket5;
			set => this.SetAndNotify(ref this.socket5, value);
		}

		/// <summary>
		/// Passes itself, typed as the base class, to the base Clone overload.
		/// </summary>
		public override object Clone()
		{
			return this.Clone(this as MultiSpeakerConfigurationOneChannel);
		}
	}
}
