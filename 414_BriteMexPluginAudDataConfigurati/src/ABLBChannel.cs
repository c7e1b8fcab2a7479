/*
 * Holds the four settings of one ABLB test channel (inverse, routing, transducer and step size).
 * Each starts from a constant default and is written through SetAndNotify with its own
 * notification ID. The class is given an expandable-object type converter, and
 * ABLBMeasurementSettings owns one instance of it.
 */
using System.ComponentModel;
using BriteMex.Utility;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// A pure data storage class to hold the settings for one of the test channels of the ABLB test.
	/// </summary>
	[TypeConverter (typeof (ExpandableObjectConverter<ABLBChannel, AudNotificationID>))]
	public	class	ABLBChannel
		:
			ExpandableOption<AudNotificationID>, ISpecialTestChannelSettings

	{
		#region Constants

		/// <summary>
		/// The defaults are constants so that each field initializer and its DefaultValue attribute
		/// can share one value. DefaultValueAttribute is what designers and serializers compare a
		/// property against, so the two must stay equal.
		/// </summary>
		private	const	bool							inverseDefault           = true;
		private	const	RoutingSelection				routingDefault           = RoutingSelection.Left;
		private	const	BriteMex.Plugin.Aud.TransducerSelection	transducerDefault        = BriteMex.Plugin.Aud.TransducerSelection.Headphone;
		private	const	StepSize						stepSizeSpecialTestDefault = StepSize._5;

		#endregion

		#region Fields

		private	bool					inverse                   = inverseDefault;
		private	RoutingSelection		routing                   = routingDefault;
		private	TransducerSelection		transducer                = transducerDefault;
		private	StepSize				stepSizeSpecialTest       = stepSizeSpecialTestDefault;

		#endregion

		#region Construction (1)

		public	ABLBChannel ()	: base (0)
		{
		}

		#endregion

		#region Public Properties (4)

		[DefaultValue (inverseDefault)]
		[GlobalizedPropertyAttribute ("Inverse", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[TypeConverter (typeof (OnOffConverter))]
		public bool					Inverse
		{
			get { return this.inverse; }
			// The setter passes the field by ref, the new value and a notification ID to
			// SetAndNotify. Each of the four setters uses a different ID, and
			// StepSizeSpecialTest's is the only one without the ABLB prefix.
			set { this.SetAndNotify (ref inverse, value, AudNotificationID.ABLBInvert); }
		}

		[DefaultValue (routingDefault)]
		[GlobalizedPropertyAttribute ("RoutingSpecialTest", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[TypeConverter (typeof (SpecialTestRoutingEnumConverter))]
		public	RoutingSelection				Routing
		{
			get { return this.routing; }
			set { this.SetAndNotify (ref routing, value, AudNotificationID.ABLBRouting); }
		}

		/// <summary>
		/// Unlike the other three properties, this attribute names Headphone directly instead of
		/// transducerDefault. Changing the constant alone would leave the attribute on the old
		/// value.
		/// </summary>
		[DefaultValue (TransducerSelection.Headphone)]
		[GlobalizedPropertyAttribute ("Transducer", Table="BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
		[TypeConverter (typeof (SpecialTestTransducerEnumConverter))]
		public	TransducerSelection				Transducer
		{
			get { return this.transducer; }
			set { this.SetAndNotify (ref transducer, value, AudNotificationID.ABLBTransducer); }
		}

		[DefaultValue        (stepSizeSpecialTestDefault)]
		[GlobalizedPropertyAttribute ("StepSizeABLB", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
	  	public StepSize StepSizeSpecialTest
	  	{
			get { return this.stepSizeSpecialTest; }
			set
			{
				this.SetAndNotify(ref this.stepSizeSpecialTest, value, AudNotificationID.StepSizeSpecialTest);
			}
	  	}

		#endregion

		/// <summary>
		/// Delegates to the Clone overload that takes a source object, passing this instance as
		/// that source.
		/// </summary>
		public override object Clone() => this.Clone(this);
	}}
