using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;


namespace BriteMex.Plugin.Rem.Data.Configuration
{
	#region IRemOverlaySelection

	/// <summary>
	/// Overlay visibility contract for the REM chart. Each flag maps to one Overlay value, which
	/// its setter passes to SetAndNotify in the implementing class.
	/// </summary>
#if SECOND_COPY // second copy of IRemOverlaySelection, left out: IRemOverlaySelection.cs is built (the one RecdOverlaySelection and OverlaySelectionBase implement)
	public interface IRemOverlaySelection : IOverlaySelection
	{
		/// <summary>
		/// Data type to be used in the visibility dictionary
		/// </summary>
		// Note: This overshadow IOverlaySelection.Enabled property
		new OverlaySelectionBase.EnabledDictionary Enabled {get;}


		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool Pictures	{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool Severity	{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool UnheardArea	{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool SpeechBanana	{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool SpeechLetters	{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool TargetCurve	{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool TargetAidedAudiogram	{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool PeakCurve	{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool ReferenceCurve{get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool ReferencedAudiogram {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool MeasuredReurReug {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool MeasuredReorReog {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool UsedReug {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool NormalAudiogram {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool PersonalSpeechBanana {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool VisibleSpeech {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool Percentile {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool CompressionRatio {get; set;}

		/// <summary>
		/// Overlay visible or notible 
		/// </summary>
		bool Tinnitus {get; set;}

	}
#endif

	#endregion
	#region OverlaySelectionBase

	/// <summary>
	/// Class holding the state of which overlay are visible 
	/// and not. The term 'overlay' refers to items overlaid on the 
	/// view.
	/// </summary>
	public class OverlaySelectionBase : RemExpandableOption<Overlay>, IRemOverlaySelection
	{
		#region Overlay visible/not visible

		/// <summary>
		/// Backing fields start false, so every overlay is hidden until a setter or Initialize
		/// changes it. The setters go through SetAndNotify, so assign the properties rather than
		/// these fields, or no notification is raised.
		/// </summary>
		bool compressionRatio;
		bool tinnitus;
		bool pictures;
		bool unheardArea;
		bool severity;
		bool speechBanana;
		bool speechLetters;
		bool targetCurve;
		/// <summary>
		/// The five preview target flags are not on IRemOverlaySelection, and neither Enabled nor
		/// SetAll touches them. They change only through their own setters or through Initialize.
		/// </summary>
		bool previewTargetCurve1;
		bool previewTargetCurve2;
		bool previewTargetCurve3;
		bool previewTargetCurve4;
		bool previewTargetCurve5;
		bool targetAidedAudiogram;
		bool peakCurve;
		bool referenceCurve;
		bool referencedAudiogram;
		bool usedReug;
		bool measuredReorReog;
		bool measuredReurReug;
		bool normalAudiogram;
		bool personalSpeechBanana;
		bool visibleSpeech;
		bool percentile;

		/// <summary>
		/// Overlay.All is handed to the base class as the full set of overlays this option can
		/// report.
		/// </summary>
		public OverlaySelectionBase() : base(Overlay.All)
		{
		}

		/// <summary>
		/// Shows the fitting pictures
		/// </summary>
		[GlobalizedProperty("Pictures", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool Pictures 
		{
			get {return pictures;}
			set {SetAndNotify(ref pictures, value, Overlay.Pictures);}
		}

		/// <summary>
		/// Show the severity areas overlay
		/// </summary>
		[GlobalizedProperty("Severity", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool Severity 
		{
			get {return severity;}
			set {SetAndNotify(ref severity, value, Overlay.Severity);}
		}

		/// <summary>
		/// Show unusable area overlay
		/// </summary>
		[GlobalizedProperty("UnusableArea", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool UnheardArea 
		{
			get {return unheardArea;}
			set {SetAndNotify(ref unheardArea, value, Overlay.UnheardArea);}
		}

		/// <summary>
		/// Show fitting graph
		/// </summary>
		[GlobalizedProperty("SpeechBanana", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool SpeechBanana 
		{
			get {return speechBanana;}
			set {SetAndNotify(ref speechBanana, value, Overlay.SpeechBanana);}
		}

		/// <summary>
		/// Show fitting graph letters
		/// </summary>
		[GlobalizedProperty("SpeechLetters", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool SpeechLetters 
		{
			get {return speechLetters;}
			set {SetAndNotify(ref speechLetters, value, Overlay.SpeechLetters);}
		}

		/// <summary>
		/// Show fitting target in dB HL
		/// </summary>
		[GlobalizedProperty("TargetCurve", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool TargetCurve 
		{
			get {return targetCurve;}
			set 
			{
				SetAndNotify(ref targetCurve, value, Overlay.TargetCurve);
			}
		}


		/// <summary>
		/// Show preview fitting target 1 in dB HL
		/// </summary>
		[GlobalizedProperty("PreviewTargetCurve1", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool PreviewTargetCurve1
		{
			get {return previewTargetCurve1;}
			set {SetAndNotify(ref previewTargetCurve1, value, Overlay.TargetCurve1);}
		}


		/// <summary>
		/// Show preview fitting target 2 in dB HL
		/// </summary>
		[GlobalizedProperty("PreviewTargetCurve2", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool PreviewTargetCurve2
		{
			get {return previewTargetCurve2;}
			set {SetAndNotify(ref previewTargetCurve2, value, Overlay.TargetCurve2);}
		}


		/// <summary>
		/// Show preview fitting target 3 in dB HL
		/// </summary>
		[GlobalizedProperty("PreviewTargetCurve3", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool PreviewTargetCurve3
		{
			get {return previewTargetCurve3;}
			set {SetAndNotify(ref previewTargetCurve3, value, Overlay.TargetCurve3);}
		}


		/// <summary>
		/// Show preview fitting target 4 in dB HL
		/// </summary>
		[GlobalizedProperty("PreviewTargetCurve4", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool PreviewTargetCurve4
		{
			get {return previewTargetCurve4;}
			set {SetAndNotify(ref previewTargetCurve4, value, Overlay.TargetCurve4);}
		}


		/// <summary>
		/// Show preview fitting target 5 in dB HL
		/// </summary>
		[GlobalizedProperty("PreviewTargetCurve5", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool PreviewTargetCurve5
		{
			get {return previewTargetCurve5;}
			set {SetAndNotify(ref previewTargetCurve5, value, Overlay.TargetCurve5);}
		}


		/// <summary>
		/// Show a simulation of the fitting
		/// </summary>
		[GlobalizedProperty("TargetAidedAudiogram", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool TargetAidedAudiogram 
		{
			get {return targetAidedAudiogram;}
			set {SetAndNotify(ref targetAidedAudiogram, value, Overlay.TargetAidedAudiogram);}
		}

		/// <summary>
		/// Show the peak curve overlay
		/// </summary>
		[GlobalizedProperty("PeakCurve", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool PeakCurve 
		{
			get {return peakCurve;}
			set {SetAndNotify(ref peakCurve, value, Overlay.PeakCurve);}
		}

		/// <summary>
		/// Show the reference curve overlay
		/// </summary>
		[GlobalizedProperty("ReferenceCurve", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool ReferenceCurve 
		{
			get {return referenceCurve;}
			set {SetAndNotify(ref referenceCurve, value, Overlay.ReferenceCurve);}
		}

		/// <summary>
		/// Show the reference audiogram overlay
		/// </summary>
		[GlobalizedProperty("ReferencedAudiogram", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool ReferencedAudiogram 
		{
			get {return referencedAudiogram;}
			set {SetAndNotify(ref referencedAudiogram, value, Overlay.ReferencedAudiogram);}
		}


		/// <summary>
		/// Show the REUG used for the hearingaid, overlay
		/// </summary>
		[GlobalizedProperty("UsedReug", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool UsedReug 
		{
			get {return usedReug;}
			set {SetAndNotify(ref usedReug, value, Overlay.UsedReug);}
		}


		/// <summary>
		/// Show the uncorrected REUR and REUG overlay
		/// </summary>
		[GlobalizedProperty("MeasuredReurReug", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool MeasuredReurReug 
		{
			get {return measuredReurReug;}
			set {SetAndNotify(ref measuredReurReug, value, Overlay.MeasuredReurReug);}
		}


		/// <summary>
		/// Show the uncorrected REOR and REOG overlay
		/// </summary>
		[GlobalizedProperty("MeasuredReorReog", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool MeasuredReorReog 
		{
			get {return measuredReorReog;}
			set {SetAndNotify(ref measuredReorReog, value, Overlay.MeasuredReorReog);}
		}

		/// <summary>
		/// Show the normal audiogram overlay
		/// </summary>
		[GlobalizedProperty("NormalAudiogram", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool NormalAudiogram 
		{
			get {return normalAudiogram;}
			set {SetAndNotify(ref normalAudiogram, value, Overlay.NormalAudiogram);}
		}

		/// <summary>
		/// Show the personal speech banana overlay
		/// </summary>
		[GlobalizedProperty("PersonalSpeechBanana", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool PersonalSpeechBanana 
		{
			get {return personalSpeechBanana;}
			set {SetAndNotify(ref personalSpeechBanana, value, Overlay.PersonalSpeechBanana);}
		}

		/// <summary>
		/// Show the visible speech overlay
		/// </summary>
		[GlobalizedProperty("VisibleSpeech", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool VisibleSpeech 
		{
			get {return visibleSpeech;}
			set {SetAndNotify(ref visibleSpeech, value, Overlay.VisibleSpeech);}
		}

		/// <summary>
		/// Show percentile overlay
		/// </summary>
		[GlobalizedProperty("Percentile", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool Percentile 
		{
			get {return percentile;}
			set {SetAndNotify(ref percentile, value, Overlay.Percentile);}
		}


		/// <summary>
		/// Show CompressionRatio vs input level
		/// </summary>
		[GlobalizedProperty("CompressionRatio", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool CompressionRatio 
		{
			get {return compressionRatio;}
			set 
			{
				// The compression ration overlay requires percentile
				if(value)
					Percentile = true;

				SetAndNotify(ref compressionRatio, value, Overlay.CompressionRatio);
			}
		}

		/// <summary>
		/// Show tinnitus overlay
		/// </summary>
		[GlobalizedProperty("Tinnitus", Table="BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
		[TypeConverter(typeof(OnOffConverter))]
		[XmlIgnore]
		public virtual bool Tinnitus 
		{
			get {return tinnitus;}
			set {SetAndNotify(ref tinnitus, value, Overlay.Tinnitus);}
		}
		#endregion

		/// <summary>
		/// Named XML element so the generic key/value pair serializes under a fixed, readable tag.
		/// </summary>
		[XmlRoot(ElementName="EnabledKeyValuePair")]
		public class EnabledKVP : SerializableKeyValuePair<Overlays, bool>
		{}

		/// <summary>
		/// Concrete subclass fixes the generic arguments and root element name, since XmlSerializer
		/// needs a closed type.
		/// </summary>
		[XmlRoot(ElementName="EnabledDictionary")]
		public class EnabledDictionary : SerializableDictionary<Overlays, bool, EnabledKVP>
		{}

		/// <summary>
		/// Returns a dictionary where enable overlay boolean is set.
		/// The enum indicated overlay name, set to 'true' indicated 
		/// visualized enabled.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public new EnabledDictionary Enabled
		{
			// Builds a new dictionary on every read, so changes to the returned instance never
			// reach this object. Read it once per use rather than in a loop.
			get 
			{
				EnabledDictionary enabled = new EnabledDictionary();

				// Each key is added once. Add throws on a duplicate key, so a repeated line here
				// would fail at runtime.
				enabled.Add(Overlays.Pictures,			pictures);
				enabled.Add(Overlays.Severity,			severity);
				enabled.Add(Overlays.UnheardArea,		unheardArea);
				enabled.Add(Overlays.SpeechBanana,		speechBanana);
				enabled.Add(Overlays.SpeechLetters,		speechLetters);
				enabled.Add(Overlays.TargetCurve,		targetCurve);
				enabled.Add(Overlays.TargetAidedAudiogram,	targetAidedAudiogram);
				enabled.Add(Overlays.PeakCurve,			peakCurve);
				enabled.Add(Overlays.ReferenceCurve,		referenceCurve);
				enabled.Add(Overlays.ReferencedAudiogram,	referencedAudiogram);
				enabled.Add(Overlays.UsedReug,			usedReug);
				enabled.Add(Overlays.MeasuredReorReog,		measuredReorReog);
				enabled.Add(Overlays.MeasuredReurReug,		measuredReurReug);
				enabled.Add(Overlays.Percentile,		percentile);
				enabled.Add(Overlays.PersonalSpeechBanana,	personalSpeechBanana);
				enabled.Add(Overlays.Tinnitus,		tinnitus);
				// Only these 17 overlays appear as keys. A lookup for any other Overlays value,
				// including the preview target curves, finds no entry rather than false.
				enabled.Add(Overlays.CompressionRatio, compressionRatio);

				// Note: Overlays.NormalAudiogram not supported
				// Note: Overlays.VisibleSpeech not supported

				return enabled;
			}
		}

		/// <summary>
		/// Method that sets all overlays to the value set
		/// </summary>
		/// <param name="newValue">Value to set all overlays to </param>
		public void SetAll(bool newValue)
		{
			// Every assignment goes through the property, so each changed flag raises its own
			// notification.
			Pictures = newValue;

			UnheardArea = newValue;
			Severity =  newValue;

			SpeechBanana = newValue;
			SpeechLetters = newValue;

			TargetCurve = newValue;

			TargetAidedAudiogram = newValue;

			PeakCurve = newValue;
			ReferenceCurve = newValue;
			ReferencedAudiogram = newValue;

			UsedReug = newValue;
			MeasuredReorReog = newValue;
			MeasuredReurReug = newValue;

			NormalAudiogram = newValue;
			PersonalSpeechBanana = newValue;
			VisibleSpeech = newValue;

			// Percentile is assigned before CompressionRatio. With newValue false, Percentile ends
			// false. With true, the CompressionRatio setter sets Percentile again, which is
			// harmless.
			Percentile = newValue;
			CompressionRatio = newValue;

			Tinnitus = newValue;
		}

		#region Serialize methods
		/// <summary>
		/// Delegates to the base Clone helper with this instance as the source.
		/// </summary>
		public override object Clone() 
		{
			return Clone(this);
		}

		/// <summary>
		/// Reset to default from the specified instance.  For example, the overlay 
		/// class stored with the module itself.
		/// To be used instead of the constructor when loading xml from memory
		/// </summary>
		public override void Initialize(object initialObject, bool ignoreXmlIgnore)
		{
			// The caller's ignoreXmlIgnore is overridden with true, so the [XmlIgnore] overlay
			// flags are still copied from initialObject.
			base.Initialize(initialObject, true);
		}

		#endregion
	}

	#endregion
}
