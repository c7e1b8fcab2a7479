/*
 * Holds the settings of the first measurement channel, a GeneralChannel whose routing starts as
 * T2L and which adds the stimulus-side transducer choices. StimulusRouting is a second name for
 * Routing, so both read and write one value kept in the base class. Each transducer setter passes
 * its field to SetAndNotify with its own GenLocalNotificationID, and MeasurementSelection turns
 * those IDs into AudNotificationID values.
 */
using BriteMex.Utility;
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	public class GeneralChannel1 : GeneralChannel, IGeneralMeasurementSelectionChannel1
	{
		public GeneralChannel1()
		{
			// Setting T2L here makes a new object match the DefaultValue below. An XML file that
			// omits Routing because it held the default then reloads as T2L.
			base.Routing = RoutingSelection.T2L;
		}

		private const RoutingSelection routingDefaultChannel1 = RoutingSelection.T2L;
		/// <summary>
		/// Routing is overridden only to attach this channel's own DefaultValue; get and set pass
		/// straight to the base property.
		/// </summary>
		[DefaultValue(routingDefaultChannel1)]
		public override RoutingSelection Routing
		{
			get => base.Routing;
			set => base.Routing = value;
		}

		/// <summary>
		/// XmlIgnore keeps this alias out of the XML, so the routing value is written only once,
		/// under Routing.
		/// </summary>
		[XmlIgnore]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithManual, VisibleWithSparc>))]
		[GlobalizedProperty("TestEar", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public RoutingSelection StimulusRouting
		{
			get => this.Routing;
			set => this.Routing = value;
		}

		private TransducerGroup transducerGroup;
		[XmlIgnore]
		[PropertyVisible(typeof(PropertyVisible<VisibleWithManual, VisibleWithSparc>))]
		[GlobalizedProperty("StimulusTransducer", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public TransducerGroup TransducerGroup
		{
			get => this.transducerGroup;
			set => this.SetAndNotify(ref this.transducerGroup, value, GenLocalNotificationID.TransducerGroup);
		}

		/// <summary>
		/// MEACTransducer and T2ACTransducer are separate fields under different PropertyVisible
		/// rules (VisibleWithManual and VisibleWithSparc) but share the ACTransducerType label, so
		/// each setup shows one of them under the same caption.
		/// </summary>
		private TransducerSelection mEACTransducer;
		[TypeConverter(typeof(MEACTransducerEnumConverter))]
		[PropertyVisible(typeof(VisibleWithManual))]
		[GlobalizedProperty("ACTransducerType", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public TransducerSelection MEACTransducer
		{
			get => this.mEACTransducer;
			set => this.SetAndNotify(ref this.mEACTransducer, value, GenLocalNotificationID.MEACTransducer);
		}

		private TransducerSelection t2ACTransducer;
		[TypeConverter(typeof(T2ACTransducerEnumConverter))]
		[PropertyVisible(typeof(VisibleWithSparc))]
		[GlobalizedProperty("ACTransducerType", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public TransducerSelection T2ACTransducer
		{
			get => this.t2ACTransducer;
			set => this.SetAndNotify(ref this.t2ACTransducer, value, GenLocalNotificationID.T2ACTransducer);
		}

		private ERATransducer eraTransducer;
		[PropertyVisible(typeof(VisibleWithManual))]
		[GlobalizedProperty("ERATransducer", Table = TextTables.BriteMex_Plugin_Aud_Data_Configuration_MeasurementSettings)]
		public ERATransducer ERATransducer
		{
			get => this.eraTransducer;
			set => this.SetAndNotify(ref this.eraTransducer, value, GenLocalNotificationID.ERATransducer);
		}
	}
}
