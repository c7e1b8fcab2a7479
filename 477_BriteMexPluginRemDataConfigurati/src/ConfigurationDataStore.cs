/*
 * Holds the configuration objects for the noise-reduction graph and measurement: lookup vectors,
 * measurement options with a bounded adaptation interval, view settings, overlay flags, display
 * ranges and per-ear curve visibility. Nested option objects, such as the button collection, Range
 * and Visibility, raise OptionsChangedId. Their owners subscribe to those events in constructors
 * or setters and re-raise each change through Notify under their own notification type. A listener
 * on a view or a measurement therefore hears edits made deep inside it. Many properties carry
 * DefaultValue, TypeConverter and GlobalizedProperty attributes for property-grid editing and XML
 * serialization, and XmlIgnore keeps runtime-only state out of saved files.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;


namespace BriteMex.Plugin.Rem.Data.Configuration
{
	#region HL2SPL LUT values
	/// <summary>
	/// Groups eleven vectors, seven of type IntVector24 and four of type IntVector9. Each vector is
	/// created along with the object and exposed through a getter only, so callers cannot swap one
	/// out and the same instances live as long as the object.
	/// </summary>
	public class HL2SPL
	{
		private Rem.Data.StateStore.IntVector24 transducer_TDHHeadphone           = new StateStore.IntVector24();
		private Rem.Data.StateStore.IntVector24 transducer_InsertPhoneHA1         = new StateStore.IntVector24();
		private Rem.Data.StateStore.IntVector24 transducer_InsertPhoneHA2         = new StateStore.IntVector24();
		private Rem.Data.StateStore.IntVector24 transducer_SoundField0             = new StateStore.IntVector24();
		private Rem.Data.StateStore.IntVector24 transducer_SoundField45          = new StateStore.IntVector24();
		private Rem.Data.StateStore.IntVector24 transducer_SoundField90          = new StateStore.IntVector24();
		private Rem.Data.StateStore.IntVector24 realEarTo6ccTransform           = new StateStore.IntVector24();
		private Rem.Data.StateStore.IntVector9  insertTipSlope                  = new StateStore.IntVector9();
		private Rem.Data.StateStore.IntVector9  insertMoldSlope                 = new StateStore.IntVector9();
		private Rem.Data.StateStore.IntVector9  insertTipYintercept             = new StateStore.IntVector9();
		private Rem.Data.StateStore.IntVector9  insertMoldYintercept             = new StateStore.IntVector9();

		public Rem.Data.StateStore.IntVector24 Transducer_TDHHeadphone
		{
			get { return transducer_TDHHeadphone; }
		}

		public Rem.Data.StateStore.IntVector24 Transducer_InsertPhoneHA1
		{
			get { return transducer_InsertPhoneHA1; }
		}

		public Rem.Data.StateStore.IntVector24 Transducer_InsertPhoneHA2
		{
			get { return transducer_InsertPhoneHA2; }
		}

		public Rem.Data.StateStore.IntVector24 Transducer_SoundField0
		{
			get { return transducer_SoundField0; }
		}

		public Rem.Data.StateStore.IntVector24 Transducer_SoundField45
		{
			get { return transducer_SoundField45; }
		}

		public Rem.Data.StateStore.IntVector24 Transducer_SoundField90
		{
			get { return transducer_SoundField90; }
		}

		public Rem.Data.StateStore.IntVector24 RealEarTo6ccTransform
		{
			get { return realEarTo6ccTransform; }
		}
		public Rem.Data.StateStore.IntVector9 InsertTipSlope
		{
			get { return insertTipSlope; }
		}

		public Rem.Data.StateStore.IntVector9 InsertMoldSlope
		{
			get { return insertMoldSlope; }
		}

		public Rem.Data.StateStore.IntVector9 InsertTipYintercept
		{
			get { return insertTipYintercept; }
		}

		public Rem.Data.StateStore.IntVector9 InsertMoldYintercept
		{
			get { return insertMoldYintercept; }
		}
	}
	#endregion

	#region MeasurementOptions

	/// <summary>
	/// Measurement options whose adaptation interval is mirrored into its
	/// NoiseReductionButtonCollection. The collection's own change events are forwarded through
	/// Notify, so listeners of the measurement also hear about button edits.
	/// </summary>
	[Serializable]
	[XmlRoot(Namespace="BriteMex.Plugin.Rem.Data.Configuration")]
	public class NoiseReductionMeasurement: CommonMeasurement, ICloneable
	{
		private const int defaultAdaptationInterval = 25;
		/// <summary>
		/// These bounds go to CheckRange in the AdaptationInterval setter. The default of 25 is
		/// also the upper bound, so a new measurement starts at the top of the allowed span.
		/// </summary>
		private const int MinAdaptionInterval = 2;
		private const int MaxAdaptionInterval = 25;
		private int                      adaptationInterval      = 25; //default value: do not change
		private NoiseReductionButtonCollection noiseReductionButtonCollection = new NoiseReductionButtonCollection();

		public NoiseReductionMeasurement()
		{
			// Goes through the property rather than the field, so the default is range-checked and
			// also reaches the button collection; setting only the field would leave the
			// collection with its own value.
			AdaptationInterval = defaultAdaptationInterval;
			noiseReductionButtonCollection.OptionsChangedId += noiseReductionButtonCollection_OptionsChangedId;
		}

		/// <summary>
		/// Passes the collection's event args on unchanged, with its
		/// MeasurementSettingsNotificationID id kept as is.
		/// </summary>
		void noiseReductionButtonCollection_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
		{
			Notify(e);
		}

		[GlobalizedPropertyAttribute("AdaptationInterval", Table="BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category="ButtonConfiguration")]
		[DefaultValue(defaultAdaptationInterval)]
		public int AdaptationInterval
		{
			get { return adaptationInterval; }
			set 
			{ 
				// Checks the value against 2 and 25. A value such as 30 fails and is handed to
				// ThrowRangeException together with the property name and both bounds.
				if (!CheckRange(value, MinAdaptionInterval, MaxAdaptionInterval)) 
					ThrowRangeException("AdaptationInterval", value, MinAdaptionInterval, MaxAdaptionInterval);
				// The collection receives the value before SetAndNotify runs, so by the time
				// listeners hear about AdaptationInterval the buttons already hold the new
				// interval.
				noiseReductionButtonCollection.AdaptationInterval = value;

				SetAndNotify(ref adaptationInterval, value, MeasurementSettingsNotificationID.AdaptationInterval);
			}
		}

		[GlobalizedPropertyAttribute("NoiseReductionButtonConfig", Table="BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category="Stimulus")]
		public NoiseReductionButtonCollection NoiseReductionButtonConfig
		{
			get { return noiseReductionButtonCollection; }
			set 
			{ 
				// The handler moves from the previous collection to the replacement, so button
				// edits keep reaching listeners of the measurement.
				noiseReductionButtonCollection.OptionsChangedId -= noiseReductionButtonCollection_OptionsChangedId;
				noiseReductionButtonCollection = value; 
				noiseReductionButtonCollection.OptionsChangedId += noiseReductionButtonCollection_OptionsChangedId;
				// A replacement collection is given the measurement's current interval, so the two
				// cannot disagree after the swap.
				noiseReductionButtonCollection.AdaptationInterval = adaptationInterval;
			}
		}

		/// <summary>
		/// Creates a deep copy of everything.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Delegates to the generic base Clone with this type and returns the copy as object.
			return Clone<NoiseReductionMeasurement>(this);
		}
	}

	#endregion

	#region ViewOptions

	[Serializable]
	[XmlRoot(Namespace="BriteMex.Plugin.Rem.Data.Configuration")]
	public class NoiseReductionView : CommonView, ICloneable
	{
		/// <summary>
		/// The constructor writes these defaults into the base fields directly, so building a view
		/// raises no ViewMode or ViewModeScale notification. The DefaultValue attributes below
		/// reuse the same constants, so serialization and the property grid treat them as defaults.
		/// </summary>
		private const ViewMode viewModeDefaultValue = ViewMode.SplSPL;
		private const GraphType viewModeScaleDefaultValue = GraphType.spl;

		private NoiseReductionOverlaySelection currentOverlaySelection = new NoiseReductionOverlaySelection();
		private const int numberOfCurves = 6;
        private BriteMex.Plugin.Rem.Types.GraphLocation primaryGraphs;
		/// <summary>
		/// Six curves per ear. This is a field initializer, which C# runs before the CommonView
		/// constructor body, so the base constructor's subscription through CurveVisibility finds
		/// this object rather than null.
		/// </summary>
		private Visibility curveVisibility = new Visibility(6);
		private bool deltaView = true;

		public NoiseReductionView()
		{
			viewMode = viewModeDefaultValue;
			viewModeScale = viewModeScaleDefaultValue;
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(viewModeDefaultValue)]
		[GlobalizedPropertyAttribute("ViewModeNoiseReduction", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category="GraphSettings")]
		[TypeConverter(typeof(BriteMex.Plugin.Rem.Types.NoiseReductionViewModeConverter))]
		public override ViewMode ViewMode
		{
			get
			{
				return base.ViewMode;
			}
			set
			{
				// Values outside NoiseReductionViewModes are dropped silently: the setter neither
				// throws nor notifies, and the previous mode stays.
				if(BriteMex.Plugin.Rem.Types.NoiseReductionViewModes.Contains(value))
				{
					base.ViewMode = value;
				}
			}
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(viewModeScaleDefaultValue)]
		[GlobalizedPropertyAttribute("ViewModeScaleNoiseReduction", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category="GraphSettings")]
		[TypeConverter(typeof(BriteMex.Plugin.Shared.Vsm.Types.GraphTypeConverter))]
        public override GraphType ViewModeScale { get { return base.ViewModeScale; } set { base.ViewModeScale = value; } }

		[TypeConverter(typeof(ExpandableObjectConverter<NoiseReductionOverlaySelection, Overlay>))]
		[GlobalizedPropertyAttribute("NoiseReductionOverlaySelection", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		public NoiseReductionOverlaySelection NoiseReductionOverlaySelection
		{
			get { return currentOverlaySelection; }
			// Hands the incoming selection to Initialize on the existing instance instead of
			// replacing the reference. CurrentOverlaySelection, and any code already holding the
			// object, keep working with that same instance.
			set { currentOverlaySelection.Initialize(value); }
		}

		public override OverlaySelectionBase CurrentOverlaySelection
		{
			// Returns the same object as NoiseReductionOverlaySelection, exposed through the base
			// type for code that handles any view.
			get { return currentOverlaySelection; }
		}

		/// <summary>
		/// Excluded from XML, so curve visibility is not saved. A loaded view gets a fresh
		/// Visibility(6) from the field initializer, with every curve on both ears visible.
		/// </summary>
		[XmlIgnore]
		public override Visibility CurveVisibility { get { return curveVisibility; } set { curveVisibility = value; } }

		[System.Xml.Serialization.XmlIgnore]
		[System.ComponentModel.Browsable(false)]
        public BriteMex.Plugin.Rem.Types.GraphLocation PrimaryGraphs { get { return primaryGraphs; } set { SetAndNotify(ref primaryGraphs, value, ViewOptionsNotificationID.PrimaryGraphs); } }
		[System.Xml.Serialization.XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public override bool DeltaView  { get { return deltaView;  } set { SetAndNotify(ref deltaView, value, ViewOptionsNotificationID.DeltaView); } }

		/// <summary>
		/// Always false for this view; assigned values are discarded without a notification.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public override bool OnTargetView  { get { return false;  } set { } }


		/// <summary>
		/// Creates a deep copy of everything.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return Clone<NoiseReductionView>(this);
		}

	}

	/// <summary>
	/// Overlay flags for the noise-reduction graph. Each override forwards to the base but pins its
	/// own DefaultValue, and several flags are hidden from the property grid and from XML with
	/// Browsable(false) and XmlIgnore.
	/// </summary>
	public class NoiseReductionOverlaySelection : OverlaySelectionBase
	{
		
		public NoiseReductionOverlaySelection()
		{
			// DefaultValue(true) on these two flags does not set them; this constructor does. The
			// two must agree, because XmlSerializer skips writing a member equal to its
			// DefaultValue, so a mismatch would let a reloaded object differ from the saved one.
			SpeechBanana = true;
			UnheardArea = true;
		}

		[System.ComponentModel.DefaultValue(false)]
		public override bool Pictures
		{
			get { return base.Pictures;}
			set { base.Pictures = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		public override bool Severity
		{
			get { return base.Severity;}
			set { base.Severity = value; }
		}

		[System.ComponentModel.DefaultValue(true)]
		public override bool UnheardArea
		{
			get { return base.UnheardArea;}
			set { base.UnheardArea = value; }
		}

		[System.ComponentModel.DefaultValue(true)]
		public override bool SpeechBanana
		{
			get { return base.SpeechBanana;}
			set { base.SpeechBanana = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		public override bool SpeechLetters
		{
			get { return base.SpeechLetters;}
			set { base.SpeechLetters = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool TargetCurve
		{
			// Always reports false whatever the base holds, and the setter ignores its input.
			get { return false;}
			set { } //intentionally OS right now
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool TargetAidedAudiogram
		{
			get { return base.TargetAidedAudiogram;}
			set { base.TargetAidedAudiogram = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool PeakCurve
		{
			get { return base.PeakCurve;}
			set { base.PeakCurve = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		public override bool ReferencedAudiogram
		{
			get { return base.ReferencedAudiogram;}
			set { base.ReferencedAudiogram = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool UsedReug
		{
			get { return base.UsedReug;}
			set { base.UsedReug = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool MeasuredReorReog
		{
			get { return base.MeasuredReorReog;}
			set { base.MeasuredReorReog = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool MeasuredReurReug
		{
			get { return base.MeasuredReurReug;}
			set { base.MeasuredReurReug = value; }
		}

		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool NormalAudiogram
		{
			get { return base.NormalAudiogram;}
			set { base.NormalAudiogram = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		public override bool PersonalSpeechBanana
		{
			get { return base.PersonalSpeechBanana;}
			set { base.PersonalSpeechBanana = value; }
		}

		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool VisibleSpeech
		{
			get { return base.VisibleSpeech;}
			set { base.VisibleSpeech = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool Percentile
		{
			get { return base.Percentile;}
			set { base.Percentile = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override bool CompressionRatio
		{
			get { return base.CompressionRatio;}
			set { base.CompressionRatio = value; }
		}

		[System.ComponentModel.DefaultValue(false)]
		public override bool Tinnitus
		{
			get { return base.Tinnitus;}
			set { base.Tinnitus = value; }
		}

	}

	/// <summary>
	/// Base for graph views. It holds the view mode and scale, Range, ear presentation and the
	/// signal-spectrum flag. It also relays changes from the nested Range and from the subclass's
	/// CurveVisibility as ViewOptionsNotificationID notifications.
	/// </summary>
	[XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
	public abstract class CommonView : ViewBase, ICommonView
	{
		protected ViewMode viewMode;
		protected GraphType viewModeScale;

		private Range range = new Range();

		private const Aurality earSidesDefault = Aurality.both;
		private Aurality earSides = earSidesDefault;

		private const bool showSignalSpectrumDefault = true;
		private bool showSignalSpectrum = showSignalSpectrumDefault;
		
		public CommonView()
		{
			range.OptionsChangedId += range_OptionsChangedId;
			// CurveVisibility is abstract, so this line calls the subclass property during base
			// construction. A subclass must have its Visibility object ready before this
			// constructor body runs, as NoiseReductionView does with a field initializer.
			CurveVisibility.OptionsChangedId += CurveVisibility_OptionsChangedId;
		}

		void CurveVisibility_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
		{
			// Builds new args that keep the inner id but attach the whole Visibility object, not
			// the single ear side that raised the change.
			Notify(new EventArgsId<ViewOptionsNotificationID>(e.Id, CurveVisibility));
		}

		[System.Xml.Serialization.XmlIgnore]
		public abstract bool DeltaView { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public abstract bool OnTargetView { get; set; }

		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
        public virtual ViewMode ViewMode { get { return viewMode; } set { SetAndNotify(ref viewMode, value, ViewOptionsNotificationID.ViewMode); } }
		[System.ComponentModel.Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public virtual GraphType ViewModeScale { get { return viewModeScale; }  set { SetAndNotify(ref viewModeScale, value, ViewOptionsNotificationID.ViewModeScale); } }

		[TypeConverter(typeof(ExpandableObjectConverter<Range, BasicNotification>))]
		[GlobalizedPropertyAttribute("Range", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category="GraphSettings")]
		public Range Range
		{
			get { return range;}
			// Copies the incoming Range into the existing instance through Initialize. Replacing
			// the reference would leave range_OptionsChangedId subscribed to an object the view no
			// longer holds.
			set { range.Initialize(value); }
		}

		void range_OptionsChangedId(object sender, EventArgsId<BasicNotification> e)
		{
			// Any Range change, whatever inner id it carried, is reported as
			// ViewOptionsNotificationID.Range with the Range object attached.
			Notify(ViewOptionsNotificationID.Range, range);
		}

		[System.ComponentModel.DefaultValue(earSidesDefault)]
		[GlobalizedPropertyAttribute("DefaultNumberOfGraphs", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category="GraphSettings")]
		public Aurality PresentationMode
		{ 
			get { return earSides;}
			set { SetAndNotify(ref earSides, value, ViewOptionsNotificationID.PresentationMode); }
		}

		/// <summary>
		/// Maps ear state to presentation: EarStates.setting gives Aurality.both and every other
		/// state gives monaural. It writes the field directly, so unlike the PresentationMode
		/// setter it raises no notification.
		/// </summary>
		public void ViewEarSelectionChanged(EarStates viewEar)
		{
			if (viewEar == EarStates.setting)
				earSides = Aurality.both;
			else
				earSides = Aurality.monaural;
		}

		[System.ComponentModel.TypeConverter(typeof(global::BriteMex.Utility.YesNoConverter))]
		[System.ComponentModel.DefaultValue(showSignalSpectrumDefault)]
		[GlobalizedPropertyAttribute("ShowSignalSpectrum", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category="Misc")]
		public bool ShowSignalSpectrum 
		{ 
			get { return showSignalSpectrum;} 
			set { SetAndNotify(ref showSignalSpectrum, value, ViewOptionsNotificationID.ShowSignalSpectrum); } 
		}
		
		[XmlIgnore]
		[System.ComponentModel.Browsable(false)]
		public abstract Visibility CurveVisibility { get; set; }

		/// <summary>
		/// Resets all previously invisible curves to visible.
		/// This will fire the a the appropriate notifications.
		/// </summary>
		internal void ResetVisibility()
		{
			CurveVisibility.Reset();
		}

	}

	#region Range
	/// <summary>
	/// Three independent display ranges for the gain, SPL and HL graphs. Each setter calls
	/// SetAndNotify without an id, and the owning CommonView turns any such change into a single
	/// Range notification.
	/// </summary>
	[XmlRoot(Namespace="BriteMex.Plugin.Rem.Data.Configuration")]
	public class Range : RemExpandableOption<BasicNotification>
	{
		/// <summary>
		/// The defaults are zero for gain, large for SPL and medium for HL. The DefaultValue
		/// attributes reuse these constants, so the initial values and the declared defaults stay
		/// in step.
		/// </summary>
		private const ViewRange   gainRangeDefault	   = ViewRange.zero;
		private ViewRange         gainRange            = gainRangeDefault; //default value: do not change

		private const ViewRange   splRangeDefault	   = ViewRange.large;
		private const ViewRange   hlRangeDefault	   = ViewRange.medium;
		private       ViewRange   splRange              = splRangeDefault;
		private       ViewRange   hlRange              = hlRangeDefault;

		public Range() : base(BasicNotification.Unspecified) {}

		[System.ComponentModel.DefaultValue(gainRangeDefault)]
		[GlobalizedPropertyAttribute("GainRange", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category="Range")]
		[TypeConverter(typeof(BriteMex.Plugin.Rem.Types.GainViewRangeConverter))]
		public ViewRange GainRange
		{
			get { return gainRange; }
			set { SetAndNotify(ref gainRange, value); }
		}

		[System.ComponentModel.DefaultValue(splRangeDefault)]
		[GlobalizedPropertyAttribute("SplRange", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category="Range")]
		[TypeConverter(typeof(BriteMex.Plugin.Rem.Types.SplViewRangeConverter))]
		public ViewRange SplRange
		{
			get { return splRange; }
			set { SetAndNotify(ref splRange, value); }
		}

		[System.ComponentModel.DefaultValue(hlRangeDefault)]
		[GlobalizedPropertyAttribute("HlRange", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category="Range")]
		[TypeConverter(typeof(BriteMex.Plugin.Rem.Types.HlViewRangeConverter))]
		public ViewRange HlRange
		{
			get { return hlRange; }
			set { SetAndNotify(ref hlRange, value); }
		}

		public override object Clone()
		{
			return base.Clone<Range>(this);
		}
}
	#endregion

	/// <summary>
	/// Pairs one VisibilityOneSide per ear, both sized by the constructor argument and both wired
	/// to the same handler, so one subscriber on this object hears a change on either ear. The
	/// parameterless constructor creates neither side, and the indexer then returns null.
	/// </summary>
	public class Visibility : RemBaseOptions<ViewOptionsNotificationID>
	{
		public Visibility() : base(ViewOptionsNotificationID.Unspecified){}
		public Visibility(int numberOfCurves) : base(ViewOptionsNotificationID.Unspecified) 
		{
			visibilityLeft = new VisibilityOneSide(numberOfCurves);
			visibilityLeft.OptionsChangedId += visibility_OptionsChangedId;
			visibilityRight = new VisibilityOneSide(numberOfCurves);
			visibilityRight.OptionsChangedId += visibility_OptionsChangedId;
		}

		void visibility_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
		{
			Notify(e);
		}

		private VisibilityOneSide visibilityLeft;
		private VisibilityOneSide visibilityRight;

		private VisibilityOneSide VisibilityLeft { get { return visibilityLeft; } set { visibilityLeft = value; } }
		private VisibilityOneSide VisibilityRight { get { return visibilityRight; } set { visibilityRight = value; } }

		public VisibilityOneSide this [Ear ear]
		{
			get 
			{
				// Only Ear.Left and Ear.Right map to a side; any other Ear value falls out of the
				// switch to an ArgumentException.
				switch (ear)
				{
					case Ear.Left: return visibilityLeft;
					case Ear.Right: return visibilityRight;
				}
				throw new ArgumentException();
			}
		}

		public override object Clone()
		{
			return Clone<Visibility>(this);
		}

		/// <summary>
		/// Resets all previously invisible curves to visible.
		/// This will fire the a the appropriate notifications.
		/// </summary>
		internal void Reset()
		{
			visibilityLeft.Reset();
			visibilityRight.Reset();
		}

	}

	/// <summary>
	/// One visibility flag per curve for a single ear, indexed from zero. The sized constructor
	/// starts every curve visible; six curves give six true entries.
	/// </summary>
	public class VisibilityOneSide : RemBaseOptions<ViewOptionsNotificationID>, System.Collections.IEnumerable
	{
		public VisibilityOneSide() : base(ViewOptionsNotificationID.Unspecified){}
		public VisibilityOneSide(int numberOfCurves) : base(ViewOptionsNotificationID.Unspecified) 
		{
			visibility = new bool[numberOfCurves];
			for (int i=0; i<numberOfCurves; i++)
			{
				visibility[i] = true;
			}
		}
		public int Length { get { return visibility.Length; } }

		/// <summary>
		/// When the object was built with the parameterless constructor the array is null: reads
		/// return false and writes are ignored. On a real array, an index outside 0 to Length-1
		/// throws IndexOutOfRangeException.
		/// </summary>
		public bool this[int index]
		{
			get { if (visibility == null) return false; return visibility[index];}
			// Passes the array element by reference, so SetAndNotify can write the slot in place
			// and report it as CurveVisibility.
			set { if (visibility == null) return; SetAndNotify(ref visibility[index], value, ViewOptionsNotificationID.CurveVisibility); }
		}

		public override object Clone()
		{
			return Clone<VisibilityOneSide>(this);
		}

		/// <summary>
		/// Resets all previously invisible curves to visible.
		/// This will fire the a the appropriate notifications.
		/// </summary>
		internal void Reset()
		{
			for (int i=0; i<visibility.Length; i++)
			{
				visibility[i] = true;
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Yields the flags in curve order. The non-generic IEnumerable boxes each one as
			// object, so foreach callers must cast each item to bool.
			for (int i = 0; i < visibility.Length; i++)
			{
				yield return visibility[i];
			}
		}

		private bool[] visibility;

	}
	#endregion

	#region LocalTypeConverters
	public class LocalEnumTypeConverter : NorsaVel.BinarySerializer.EnumTypeConverter
	{
		/// <summary>
		/// Fixes EnumStrings as the enum type for the base converter, so this converter can be
		/// created with no arguments.
		/// </summary>
		public LocalEnumTypeConverter()
			: base(typeof(EnumStrings)) { }
	}
	#endregion
}
