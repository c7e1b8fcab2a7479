/*
 * Stores eleven per-frequency decibel settings, from 125 Hz to 8000 Hz, as an options object that
 * is saved to XML and edited in a property grid. Each setter checks the value against the subclass
 * range and writes it through the base SetAndNotify. It then marks the cached curve stale and
 * raises Changed. The Curve property rebuilds that cache through the subclass's CreateCurve only
 * when it is read after a change. Clone and Initialize copy whole objects and send one
 * notification when any value differs. The two converters at the end make the concrete subclasses
 * expandable in a property grid, with an empty summary text.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

using BriteMex.Modules.FftCurve.Interface;

using static BriteMex.Plugin.Rem.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Subclasses supply the accepted range, the notification ID and the curve construction, while
	/// this class keeps the eleven values and the cache.
	/// </summary>
	[XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
	public abstract class CustomAverageBase : RemBaseOptions <MeasurementSettingsNotificationID>
	{
		/// <summary>
		/// Raised only after SetAndNotify returns without rejection. A rejected or out-of-range set
		/// does not raise it.
		/// </summary>
		public event EventHandler Changed;

		#region Fields

		/// <summary>
		/// Every default is 0 dB. The DefaultValue attributes point at these constants, so
		/// XmlSerializer omits a value equal to 0 and the property grid shows it as not modified.
		/// </summary>
		private const double customOegAt125HzDefault = 0.0d;
		private double customOegAt125Hz = customOegAt125HzDefault;

		private const double customOegAt250HzDefault = 0.0d;
		private double customOegAt250Hz = customOegAt250HzDefault;

		private const double customOegAt500HzDefault = 0.0d;
		private double customOegAt500Hz = customOegAt500HzDefault;

		private const double customOegAt750HzDefault = 0.0d;
		private double customOegAt750Hz = customOegAt750HzDefault;

		private const double customOegAt1000HzDefault = 0.0d;
		private double customOegAt1000Hz = customOegAt1000HzDefault;

		private const double customOegAt1500HzDefault = 0.0d;
		private double customOegAt1500Hz = customOegAt1500HzDefault;

		private const double customOegAt2000HzDefault = 0.0d;
		private double customOegAt2000Hz = customOegAt2000HzDefault;

		private const double customOegAt3000HzDefault = 0.0d;
		private double customOegAt3000Hz = customOegAt3000HzDefault;

		private const double customOegAt4000HzDefault = 0.0d;
		private double customOegAt4000Hz = customOegAt4000HzDefault;

		private const double customOegAt6000HzDefault = 0.0d;
		private double customOegAt6000Hz = customOegAt6000HzDefault;

		private const double customOegAt8000HzDefault = 0.0d;
		private double customOegAt8000Hz = customOegAt8000HzDefault;

		/// <summary>
		/// False means curve no longer matches the values. LocalSetAndNotify clears it and the
		/// Curve getter sets it after rebuilding.
		/// </summary>
		private bool curveCalculated;
		/// <summary>
		/// Passed by ref to CreateCurve, so a subclass allocates it on the first build and refills
		/// the same instance afterwards.
		/// </summary>
		private Curve curve;

		#endregion

		#region Constructors

		/// <summary>
		/// Internal, so only this assembly can derive. The Unspecified ID given to the base is not
		/// the one used for changes, because those use the NotificationID override.
		/// </summary>
		internal CustomAverageBase () : base(MeasurementSettingsNotificationID.Unspecified) {}

		#endregion

		#region Private methods

		/// <summary>
		/// CheckRange runs first, so an out-of-range value throws before the field or cache is
		/// touched. If a listener rejects the change with NotAcceptedByUserException, the old value
		/// is written back and Changed is not raised. The cache stays marked stale, so the next
		/// Curve read rebuilds from the restored value.
		/// </summary>
		private void LocalSetAndNotify(ref double dest, double src)
		{
			// Kept so the field can be put back if the change is rejected.
			double valueBeforeChange = dest;
			CheckRange (src);
			try
			{
				// Cleared before notifying, so any later read of Curve rebuilds from the current
				// values rather than returning the old shape.
				curveCalculated = false;
				SetAndNotify<double> (ref dest, src, NotificationID);
				OnCustomAverageChanged ();
			}
			catch (NotAcceptedByUserException)
			{
				dest = valueBeforeChange;
			}
		}

		#endregion

		#region Protected internal methods

		/// <summary>
		/// Must throw for a value outside the subclass's accepted dB range. It is called before any
		/// state changes.
		/// </summary>
		protected internal abstract void CheckRange (double src);
		/// <summary>
		/// Passed to SetAndNotify on each property set and to Notify in Initialize.
		/// </summary>
		protected internal abstract MeasurementSettingsNotificationID NotificationID { get; }
		/// <summary>
		/// Builds or refills curve from the eleven properties. Only the Curve getter calls it, and
		/// only when the cache is stale.
		/// </summary>
		protected internal abstract void CreateCurve(ref Curve curve);

		#endregion

		#region Public properties

		/// <summary>
		/// The letters A to K in the property names and resource keys follow ascending frequency.
		/// The property names are also the XML element names, so renaming one stops older files
		/// from loading that value.
		/// </summary>
		[DefaultValue (customOegAt125HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtA125Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtA125Hz
		{
			get { return customOegAt125Hz; }
			set { LocalSetAndNotify (ref customOegAt125Hz, value); }
		}

		[DefaultValue (customOegAt250HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtB250Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtB250Hz
		{
			get { return customOegAt250Hz; }
			set { LocalSetAndNotify (ref customOegAt250Hz, value); }
		}

		[DefaultValue (customOegAt500HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtC500Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtC500Hz
		{
			get { return customOegAt500Hz; }
			set { LocalSetAndNotify (ref customOegAt500Hz, value); }
		}

		[DefaultValue (customOegAt750HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtD750Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtD750Hz
		{
			get { return customOegAt750Hz; }
			set { LocalSetAndNotify (ref customOegAt750Hz, value); }
		}

		[DefaultValue (customOegAt1000HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtE1000Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtE1000Hz
		{
			get { return customOegAt1000Hz; }
			set { LocalSetAndNotify (ref customOegAt1000Hz, value); }
		}

		[DefaultValue (customOegAt1500HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtF1500Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtF1500Hz
		{
			get { return customOegAt1500Hz; }
			set { LocalSetAndNotify (ref customOegAt1500Hz, value); }
		}

		[DefaultValue (customOegAt2000HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtG2000Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtG2000Hz
		{
			get { return customOegAt2000Hz; }
			set { LocalSetAndNotify (ref customOegAt2000Hz, value); }
		}

		[DefaultValue (customOegAt3000HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtH3000Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtH3000Hz
		{
			get { return customOegAt3000Hz; }
			set { LocalSetAndNotify (ref customOegAt3000Hz, value); }
		}

		[DefaultValue (customOegAt4000HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtI4000Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtI4000Hz
		{
			get { return customOegAt4000Hz; }
			set { LocalSetAndNotify (ref customOegAt4000Hz, value); }
		}

		[DefaultValue (customOegAt6000HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtJ6000Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtJ6000Hz
		{
			get { return customOegAt6000Hz; }
			set { LocalSetAndNotify (ref customOegAt6000Hz, value); }
		}

		[DefaultValue (customOegAt8000HzDefault)]
		[TypeConverter (typeof(DecibelConverter))]
		[GlobalizedProperty ("CustomOegAtK8000Hz", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CustomOeg")]
		public double CustomOegAtK8000Hz
		{
			get { return customOegAt8000Hz; }
			set { LocalSetAndNotify (ref customOegAt8000Hz, value); }
		}

		/// <summary>
		/// Read-only positional access. Indexes 0 to 10 map to 125 Hz through 8000 Hz in the same
		/// order as the R11 slots in CreateCurve, so this[4] is the 1000 Hz value. Any other index
		/// throws IndexOutOfRangeException. It is hidden from the grid and from XML because the
		/// named properties already carry the data.
		/// </summary>
		[Browsable (false)]
		[XmlIgnore]
		public double this[int index]
		{
			get
			{
				switch (index)
				{
					case 0:
						return customOegAt125Hz;
					case 1:
						return customOegAt250Hz;
					case 2:
						return customOegAt500Hz;
					case 3:
						return customOegAt750Hz;
					case 4:
						return customOegAt1000Hz;
					case 5:
						return customOegAt1500Hz;
					case 6:
						return customOegAt2000Hz;
					case 7:
						return customOegAt3000Hz;
					case 8:
						return customOegAt4000Hz;
					case 9:
						return customOegAt6000Hz;
				case 10:
						return customOegAt8000Hz;
				default:
						throw new IndexOutOfRangeException ("index");
				}
			}
		}

		/// <summary>
		/// Built lazily. After three setter calls, the next read rebuilds once and later reads
		/// return the same instance until another change.
		/// </summary>
		[Browsable (false)]
		[XmlIgnore]
		public Curve Curve
		{
			get
			{
				if (!curveCalculated)
				{
					CreateCurve (ref curve);
					curveCalculated = true;
				}
				return curve;
			}
		}

		#endregion

		/// <summary>
		/// Raises Changed with EventArgs.Empty only if at least one handler is attached.
		/// </summary>
		private void OnCustomAverageChanged()
		{
			if (Changed != null)
				Changed (this, EventArgs.Empty);
		}

		/// <summary>
		/// Copies this object the way the base Clone helper does, for the concrete class (the base
		/// Clone is abstract here, and the helper needs a class it can create).
		/// </summary>
		public  override object Clone()
		{
			// GetType makes the copy the same concrete subclass, so that subclass needs a public
			// parameterless constructor. Because Initialize is the override below, a fresh clone
			// whose zero defaults differ from the source also sends a notification.
			IBaseOptions clone = (IBaseOptions)Activator.CreateInstance (GetType ());
			clone.Initialize (this, true);
			return clone;
		}

		#region Equals stuff

		/// <summary>
		/// Compares all eleven values with exact double equality, ignoring the cached curve. A null
		/// ref2 throws NullReferenceException.
		/// </summary>
		private bool AreEqual(CustomAverageBase ref1, CustomAverageBase ref2)
		{
			return ref1.customOegAt125Hz == ref2.customOegAt125Hz &&
			       ref1.customOegAt250Hz == ref2.customOegAt250Hz &&
			       ref1.customOegAt500Hz == ref2.customOegAt500Hz &&
			       ref1.customOegAt750Hz == ref2.customOegAt750Hz &&
			       ref1.customOegAt1000Hz == ref2.customOegAt1000Hz &&
			       ref1.customOegAt1500Hz == ref2.customOegAt1500Hz &&
			       ref1.customOegAt2000Hz == ref2.customOegAt2000Hz &&
			       ref1.customOegAt3000Hz == ref2.customOegAt3000Hz &&
			       ref1.customOegAt4000Hz == ref2.customOegAt4000Hz &&
			       ref1.customOegAt6000Hz == ref2.customOegAt6000Hz &&
				   ref1.customOegAt8000Hz == ref2.customOegAt8000Hz;
		}

		/// <summary>
		/// The comparison must run before base.Initialize copies the values, because afterwards
		/// they would always match. A non-CustomAverageBase argument throws InvalidCastException at
		/// the cast. Unlike LocalSetAndNotify, a rejected notification is swallowed and the copied
		/// values stay.
		/// </summary>
		public override void Initialize(object initialObject, bool ignoreXmlIgnore)
		{
			bool mustNotify = false;
			if (!AreEqual (this, (CustomAverageBase)initialObject))
				mustNotify = true;

			base.Initialize (initialObject, ignoreXmlIgnore);
			// Notify if anything is changed
			if (mustNotify)
			{
				try{
					Notify(NotificationID, null, true);
				}catch(NotAcceptedByUserException){}
			}
		}

		#endregion
	}

	/// <summary>
	/// CanConvertTo reports true for ReurViewCustomOeg. ConvertTo returns an empty string for its
	/// text, so the grid row shows no summary while its child properties stay expandable.
	/// </summary>
	public class CustomOegConverter : System.ComponentModel.ExpandableObjectConverter 
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(ReurViewCustomOeg)) 
				return true;
			
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is ReurViewCustomOeg)
				return "";

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Same pattern as CustomOegConverter, for CustomAverageRecd.
	/// </summary>
	public class CustomRecdConverter : System.ComponentModel.ExpandableObjectConverter 
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(CustomAverageRecd)) 
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is CustomAverageRecd)
				return "";

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

}
