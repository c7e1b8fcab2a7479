/*
 * Holds the measurement settings for speech mapping, built on CommonMeasurement. The constructor
 * sets output to both destinations and the FFT rate to Fps8, matching the DefaultValue attributes
 * on the overrides. Its two own flags, the tube-calibration prompt and snapshot mode, report
 * changes through OnSettingsChanged. Clone builds a fresh instance and copies this one into it
 * with Initialize.
 */
using System;
using System.ComponentModel;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
	[Serializable]
	public class SpeechMappingMeasurement:CommonMeasurement, ICloneable
	{
		public SpeechMappingMeasurement()
		{
			//Option setting.
			this.OutputDestination = OutputSelection.Both;
			this.FftRate = FftRate.Fps8;

		}

		/// <summary>
		/// The two flags go through their setters, which call OnSettingsChanged when a value
		/// differs. Output destination and sound source are written to the base fields directly, so
		/// their property setters do not run.
		/// </summary>
		public void Initialize(SpeechMappingMeasurement initialObject)
		{
			base.Initialize(initialObject);
			this.TubeCalibrationPrompt = initialObject.TubeCalibrationPrompt;
			this.SnapShotMode = initialObject.SnapShotMode;
			this.outputDestination = initialObject.OutputDestination;
			this.soundSourceSelection = initialObject.SoundSourceSelection;
		}

		
		private bool snapShotMode = false; 

		private bool tubeCalibrationPrompt = true; 

		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[TypeConverterAttribute(typeof(OnOffConverter))]
		[DefaultValue(true)]
		[GlobalizedProperty("TubeCalibrationPrompt", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		public bool TubeCalibrationPrompt
		{
			set
			{			
				// Raises OnSettingsChanged only when the value actually changes; assigning the
				// current value does nothing.
				if (tubeCalibrationPrompt != value)
				{
					this.tubeCalibrationPrompt = value;
					this.OnSettingsChanged();
				}
			}
			get
			{
				return this.tubeCalibrationPrompt;
			}
		}	


		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[TypeConverterAttribute(typeof(OnOffConverter))]
		[DefaultValue(false)]
		[Browsable(false)]
		[GlobalizedProperty("SnapShotMode", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		public bool SnapShotMode
		{
			set
			{			
				if (snapShotMode != value)
				{
					snapShotMode = value;
					this.OnSettingsChanged();
				}
			}
			get
			{
				return this.snapShotMode;
			}
		}		

		
		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>
		[DefaultValue(FftRate.Fps8)]
		public override FftRate FftRate 
		{
			// Only forwards to the base; the override carries the Fps8 DefaultValue.
			set
			{			
				base.FftRate = value;
			}
			get
			{
				return base.FftRate;
			}
		}	


		/// <summary>
		/// <PropertyDescription IsCodeGenerated="true" />
		/// </summary>		
		[Browsable(false)]
		[DefaultValue(OutputSelection.Both)]
		[GlobalizedProperty("OutputDestination", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		public override OutputSelection OutputDestination 
		{
			set
			{			
				base.OutputDestination = value;
			}
			get
			{
				return base.OutputDestination;
			}
		}	
		
		#region ICloneable Members

		/// <summary>
		/// The new instance first takes the constructor defaults, then Initialize overwrites them
		/// with this object's values.
		/// </summary>
		public object Clone()
		{
			SpeechMappingMeasurement obj = new SpeechMappingMeasurement();

			obj.Initialize(this);
			return obj;
		}

		#endregion
	}
}
