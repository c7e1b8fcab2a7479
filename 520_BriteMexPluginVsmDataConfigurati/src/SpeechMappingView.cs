/*
 * Holds the view settings for speech mapping, built on CommonView. It owns one OnTopModeView and
 * relays that object's Changed event to its own OnChanged, so a change in the nested view also
 * reports as a change here. The curve options (measurement type, live peak curve and recorded
 * curves) call OnChanged on every set. SpeechMappingOverlaySelection provides the overlay defaults
 * for this view, and Clone copies everything into a fresh instance through Initialize.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
	
	/// <summary>
	/// Summary description for SpeechMappingView.
	/// </summary>
	[Serializable]
	public class SpeechMappingView:CommonView, ICloneable
	{
		/// <summary>
		/// The field initializer has already created onTopMode, so the subscription can be made
		/// here. Because that instance is never replaced, the subscription stays attached for the
		/// object's lifetime.
		/// </summary>
		public SpeechMappingView()
		{
			this.GraphType = GraphType.Vertical;
				
			onTopMode.Changed += new EventHandler(onTopMode_Changed);
		}

		/// <summary>
		/// Copies the nested on-top view into the existing instance. The three curve fields are
		/// written directly, so their setters, and the OnChanged calls in them, are skipped for
		/// these three.
		/// </summary>
		public void Initialize(SpeechMappingView initialObject)
		{
			base.Initialize(initialObject);
			onTopMode.Initialize(initialObject.OnTopMode);			
			this.measurementType = initialObject.MeasurementType;
			this.displayLivePeakCurve = initialObject.DisplayLivePeakCurve;
			this.showRecordedCurves = initialObject.ShowRecordedCurves;
		}
		

		private OnTopModeView onTopMode = new OnTopModeView();

		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[TypeConverter(typeof(OnTopModeViewConverter))]
		[GlobalizedProperty("OnTopMode", Table="BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions")]
		public OnTopModeView OnTopMode
		{
			get { return onTopMode; }
			// Copies into the owned instance instead of replacing it, which keeps the Changed
			// subscription from the constructor in place.
			set {onTopMode.Initialize(value);}
		}
		

		/// <summary>
		/// Has no initializer, so a new view starts at the enum's zero value and not through the
		/// setter.
		/// </summary>
		private MeasurementSubType measurementType; 
		

		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[TypeConverter(typeof(MeasurementSubTypeConverter))]
		[DefaultValue(MeasurementSubType.SpeechMapping)]
		[GlobalizedProperty("MeasurementType", Table="BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category="CurveSettings")]
		public MeasurementSubType MeasurementType
		{
			set
			{				
				// Calls OnChanged on every assignment, even when the value is unchanged.
				measurementType = value;
				this.OnChanged();
			}
			get
			{
				return this.measurementType;
			}
		}

		
		private bool displayLivePeakCurve = true; 

		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[TypeConverter(typeof(OnOffConverter))]
		[DefaultValue(true)]
		[GlobalizedProperty("DisplayLivePeakCurve", Table="BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category="CurveSettings")]
		public bool DisplayLivePeakCurve
		{
			set
			{			
				displayLivePeakCurve = value;
				this.OnChanged();
			}
			get
			{
				return this.displayLivePeakCurve;
			}
		}	
		

		private bool showRecordedCurves = true; 

		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[TypeConverter(typeof(OnOffConverter))]
		[DefaultValue(true)]
		[GlobalizedProperty("ShowRecordedCurves", Table="BriteMex.Plugin.Vsm.Data.Configuration.ViewOptions", Category="CurveSettings")]
		public bool ShowRecordedCurves
		{
			set
			{			
				showRecordedCurves = value;
				this.OnChanged();
			}
			get
			{
				return this.showRecordedCurves;
			}
		}	


		/// <summary>
		/// Supplies SpeechMappingOverlaySelection as this view's overlay type, which the
		/// SpeechMappingOverlaySelection property casts back to.
		/// </summary>
		internal override OverlaySelection DerivedOverlaySelection()
		{
            return new SpeechMappingOverlaySelection();
		}

		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[Browsable(false)]
		public SpeechMappingOverlaySelection SpeechMappingOverlaySelection 
		{
			set
			{			
				defaultOverlaySelection.Initialize(value);
			}
			get
			{
				// Throws InvalidCastException unless defaultOverlaySelection holds a
				// SpeechMappingOverlaySelection.
				return (SpeechMappingOverlaySelection)defaultOverlaySelection;
			}
		}


        /// <summary>
        /// <PropertyDescription IsCodeGenerated="true" />
        /// </summary>
        [DefaultValue(GraphType.Vertical)]
        public override GraphType GraphType
        {
            // Only forwards to the base; the override carries the Vertical DefaultValue that the
            // constructor also applies.
            set
            {
                base.GraphType = value;
            }
            get
            {
                return base.GraphType;
            }
        }

	    /// <summary>
	    /// Always true; XmlIgnore keeps it out of XML serialization and Browsable(false) hides it
	    /// from the property grid.
	    /// </summary>
	    [Browsable(false)]
        [XmlIgnore]
        public bool RecalculateSpeechBanana
	    {
		    get { return true; }
	    }

		private void onTopMode_Changed(object sender, EventArgs e)
		{
			OnChanged();
		}

		#region ICloneable Members

		/// <summary>
		/// The copy first takes the constructor defaults, including its own Changed subscription,
		/// then Initialize overwrites them with this view's values.
		/// </summary>
		public object Clone()
		{
			SpeechMappingView obj = new SpeechMappingView();

			obj.Initialize(this);
			return obj;
		}

		#endregion
	}
	
	/// <summary>
	/// Summary description for SpeechMappingSelection.
	/// </summary>
	public class SpeechMappingOverlaySelection : OverlaySelection
	{
		/// <summary>
		/// Turns on five overlays; Pictures, SpeechLetters and Severity carry DefaultValue(false)
		/// and are left untouched.
		/// </summary>
		public SpeechMappingOverlaySelection()
		{
			this.SpeechBanana = true;
			this.NormalAudiogram = true;
			this.UnheardArea = true;
			this.VisibleSpeech = true;
			this.PersonalSpeechBanana = true;
		}

		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(false)]	
		public override bool Pictures 
		{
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
		[Browsable(false)]	
		public override bool VisibleSpeech 
		{
			// Unlike the other overrides here, VisibleSpeech has no DefaultValue and is hidden
			// from the property grid, though the constructor still sets it true.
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
		
	}
}
