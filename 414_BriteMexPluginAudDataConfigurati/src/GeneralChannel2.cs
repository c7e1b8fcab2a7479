/*
 * Holds the settings of the second measurement channel, whose routing starts as Sound, plus the
 * masking transducer choices. MaskingRouting is an XML-ignored second name for Routing. The
 * transducer setters raise channel-local notification IDs through SetAndNotify.
 */
using BriteMex.Utility;
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public class GeneralChannel2 : GeneralChannel, IGeneralMeasurementSelectionChannel2
	{
		public GeneralChannel2()
		{
			// Matching the DefaultValue below means a file that omits Routing reloads as Sound,
			// not as some other value.
			base.Routing = RoutingSelection.Sound;
		}

		private const RoutingSelection routingDefaultChannel2 = RoutingSelection.Sound;
		[DefaultValue(routingDefaultChannel2)]
		public override RoutingSelection Routing
		{
			get => base.Routing;
			set => base.Routing = value;
		}

		/// <summary>
		/// Reads and writes base Routing, so changes through either name raise the same Routing
		/// notification.
		/// </summary>
		[XmlIgnore]
		[PropertyVisible(typeof(VisibleWithSparc))]
		[GlobalizedProperty("MaskingEar", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public RoutingSelection MaskingRouting
		{
			get => this.Routing;
			set => this.Routing = value;
		}

		private TransducerSelection sfMaskingTransducer;
		[PropertyVisible(typeof(VisibleWithSparc))]
		[TypeConverter(typeof(SFMaskingTransducerEnumConverter))]
		[GlobalizedProperty("SFMaskingTransducer", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public TransducerSelection SFMaskingTransducer
		{
			get => this.sfMaskingTransducer;
			set => this.SetAndNotify(ref this.sfMaskingTransducer, value, GenLocalNotificationID.SFMaskingTransducer);
		}

		/// <summary>
		/// Unlike the TransducerSelection used for sound-field masking, this field is a
		/// TransducerGroup, the same enum type as channel 1's TransducerGroup.
		/// </summary>
		private TransducerGroup acMaskingTransducer;
		[PropertyVisible(typeof(VisibleWithSparc))]
		[TypeConverter(typeof(ACMaskingTransducerEnumConverter))]
		[GlobalizedProperty("ACMaskingTransducer", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public TransducerGroup ACMaskingTransducer
		{
			get => this.acMaskingTransducer;
			set => this.SetAndNotify(ref this.acMaskingTransducer, value, GenLocalNotificationID.ACMaskingTransducer);
		}
	}
}
