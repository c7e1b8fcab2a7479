/*
 * Holds the settings of an on-top view mode and the property-grid support for it. OnTopModeView
 * extends CommonView with a dual-graph layout and two OnTopModeAppearance objects, one monaural
 * and one binaural, and each of those groups three WindowAppearance objects. These nested objects
 * are created with their owner and never swapped: setters and Initialize copy values into the
 * existing instances, so references held elsewhere stay current. OTMOverlaySelection supplies the
 * view's overlay defaults, and OnTopModeViewConverter shows the view as an expandable, localized
 * entry.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
	/// <summary>
	/// Summary description for OnTopModeView.
	/// </summary>
	public class OnTopModeView:CommonView
	{
		
		/// <summary>
		/// Sets Vertical so a new instance matches the DefaultValue on the GraphType override.
		/// </summary>
		public OnTopModeView()
		{
			this.GraphType = GraphType.Vertical; 
		}
		
		/// <summary>
		/// Copies the base settings first, then the layout through its setter, which calls
		/// OnChanged, then both appearances into the existing objects. A null argument throws
		/// NullReferenceException.
		/// </summary>
		internal void Initialize(OnTopModeView initialObject)
		{
			base.Initialize(initialObject);
			DualGraphView = initialObject.DualGraphView;
			BinauralAppearance = initialObject.BinauralAppearance;
			MonauralAppearance = initialObject.MonauralAppearance;

		}
		
		
	
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(GraphType.Vertical)]	
		public override GraphType GraphType 
		{
			// Only forwards to the base; the override exists to carry the Vertical DefaultValue
			// for this class.
			set
			{			
				base.GraphType = value;
			}
			get
			{
				return base.GraphType;
			}
		}		

		
		private BinauralMode dualGraphView = BinauralMode.TopBottom; 
				
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[TypeConverter(typeof(BinauralModeConverter))]
		[DefaultValue(BinauralMode.TopBottom)]
		[GlobalizedProperty("DualGraphView", Table="BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
		public BinauralMode DualGraphView
		{
			// Calls OnChanged on every assignment, even when the value is unchanged.
			set
			{			
				dualGraphView = value;
				this.OnChanged();
			}
			get
			{
				return this.dualGraphView;
			}
		}	
		
		private OnTopModeAppearance monauralAppearance = new OnTopModeAppearance();
		private OnTopModeAppearance binauralAppearance = new OnTopModeAppearance();

		/// <summary>
		/// Supplies OTMOverlaySelection as this view's overlay type, which the OTMOverlaySelection
		/// property casts back to.
		/// </summary>
		internal override OverlaySelection DerivedOverlaySelection()
		{
			return new OTMOverlaySelection();
		}


		#region Properties

		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[Browsable(false)]
		public OnTopModeAppearance MonauralAppearance
		{
			get { return monauralAppearance; }
			// Copies into the existing instance, so the reference returned by the getter never
			// changes; assigning null throws NullReferenceException.
			set { monauralAppearance.Initialize(value); }
		}

		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[Browsable(false)]
		public OnTopModeAppearance BinauralAppearance
		{
			get { return binauralAppearance; }
			set { binauralAppearance.Initialize(value); }
		}
		
		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[Browsable(false)]
		public OTMOverlaySelection OTMOverlaySelection 
		{
			set
			{			
				// Copies into the shared defaultOverlaySelection rather than replacing it.
				defaultOverlaySelection.Initialize(value);
			}
			get
			{
				// Throws InvalidCastException unless defaultOverlaySelection holds an
				// OTMOverlaySelection.
				return (OTMOverlaySelection)defaultOverlaySelection;
			}
		}

		#endregion
	}

	/// <summary>
	/// Lets a property grid expand an OnTopModeView into its properties, while the collapsed row
	/// shows a localized name instead of the object's default text.
	/// </summary>
	public class OnTopModeViewConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Reports conversion to OnTopModeView as supported; other destination types are left to
		/// ExpandableObjectConverter.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(OnTopModeView))
			{
				return true;
			}			
			return base.CanConvertTo(context, destinationType);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// String output for an OnTopModeView is the resource text under strOnTopModeView;
			// everything else falls through to the base converter.
			if (destinationType == typeof(string) && value is OnTopModeView) 
			{
				return OdsResourceManager.Instance.GetString("strOnTopModeView");
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	
	/// <summary>
	/// Summary description for OTMOverlaySelection.
	/// </summary>
	public class OTMOverlaySelection:OverlaySelection
	{
		/// <summary>
		/// Turns on the overlays declared with DefaultValue(true); Pictures, SpeechLetters and
		/// Severity, declared false, are not set here.
		/// </summary>
		public OTMOverlaySelection()
		{
			this.SpeechBanana = true;
			this.NormalAudiogram = true;
			this.UnheardArea = true;
			this.VisibleSpeech = true;
			this.VisibleSpeech = true;
			this.PersonalSpeechBanana = true;
		}


		#region Default Overwrites

		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(false)]	
		public override bool Pictures 
		{
			// This and the overrides below only forward to OverlaySelection; they give each
			// property this class's own DefaultValue.
			set
			{			
				base.Pictures = value;
			}
			get
			{
				return base.Pictures;
			}
		}		


		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(true)]	
		public override bool SpeechBanana 
		{
			set
			{			
				base.SpeechBanana= value;
			}
			get
			{
				return base.SpeechBanana;
			}
		}		


		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(false)]	
		public override bool SpeechLetters 
		{
			set
			{			
				base.SpeechLetters = value;
			}
			get
			{
				return base.SpeechLetters;
			}
		}		


		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(false)]	
		public override bool Severity 
		{
			set
			{			
				base.Severity = value;
			}
			get
			{
				return base.Severity;
			}
		}		


		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(true)]	
		public override bool NormalAudiogram 
		{
			set
			{			
				base.NormalAudiogram = value;
			}
			get
			{
				return base.NormalAudiogram;
			}
		}		


		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(true)]	
		public override bool UnheardArea 
		{
			set
			{			
				base.UnheardArea = value;
			}
			get
			{
				return base.UnheardArea;
			}
		}		


		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(true)]
		public override bool VisibleSpeech
		{
			set
			{			
				base.VisibleSpeech= value;
			}
			get
			{
				return base.VisibleSpeech;
			}
		}

		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(true)]	
		public override bool PersonalSpeechBanana 
		{
			set
			{			
				base.PersonalSpeechBanana = value;
			}
			get
			{
				return base.PersonalSpeechBanana;
			}
		}

        #endregion
    }


    /// <summary>
	/// Summary description for OnTopModeAppearance.
	/// </summary>
	public class OnTopModeAppearance
	{

		#region Property

		
		/// <summary>
		/// Each is created once per object; the setters below copy into these instances rather than
		/// replacing them.
		/// </summary>
		private WindowAppearance mainWindowAppearance = new WindowAppearance(); 
		private WindowAppearance overlaySelectionAppearance = new WindowAppearance(); 
		private WindowAppearance fftLegendBoxAppearance = new WindowAppearance();
		/// <summary>
		/// Copies the three window appearances of another object through the setters; a null
		/// argument throws NullReferenceException.
		/// </summary>
		internal void Initialize(OnTopModeAppearance initialObject)
		{
			MainWindowAppearance = initialObject.MainWindowAppearance;
			OverlaySelectionAppearance = initialObject.OverlaySelectionAppearance;
			FftLegendBoxAppearance = initialObject.FftLegendBoxAppearance;
		}

		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[Browsable(false)]
		public WindowAppearance MainWindowAppearance
		{
			get { return mainWindowAppearance; }
			set {mainWindowAppearance.Initialize(value);}
		}

		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[Browsable(false)]
		public WindowAppearance OverlaySelectionAppearance
		{
			get { return overlaySelectionAppearance; }
			set {overlaySelectionAppearance.Initialize(value);}
		}
		
		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[Browsable(false)]
		public WindowAppearance FftLegendBoxAppearance
		{
			get { return fftLegendBoxAppearance; }
			set { fftLegendBoxAppearance.Initialize(value); }
		}
		#endregion
	}
}
