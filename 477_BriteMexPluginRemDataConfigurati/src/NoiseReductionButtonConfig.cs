using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using BriteMex.Plugin.Rem.Data.Configuration;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Noise reduction button data.
	/// </summary>
	[TypeConverter(typeof(BriteMex.Utility.ExpandableObjectConverter<NoiseReductionButtonConfig, MeasurementSettingsNotificationID>))]
	public class NoiseReductionButtonConfig : RemButtonConfig, IButtonConfig
	{
		#region Support variables.

		/// <summary>
		/// Used when the stored sound id is null or empty; the getter writes it back into the
		/// field.
		/// </summary>
		private const string mcfIdDefault = "Pink Noise.wav";

		#endregion

		#region Protected methods

		/// <summary>
		/// Get ButtonFunction.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override ButtonFunction ButtonFunction
		{
			// Fixed to File; the setter ignores values from deserialization or cloning.
			get { return ButtonFunction.File; }
			set // Is only for serialization and cloning.
			{
				// Do nothing.
			}
		}

		/// <summary>
		/// MPO test coupler Sound level.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override double MPOCouplerSoundLeveldB
		{
			get
			{ 
				return base.MPOCouplerSoundLeveldB;					
			}
			// Is only for serialization and cloning.
			set
			{
				// Do nothing.
			}
		}

		/// <summary>
		/// MPO test real head Sound level.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override double MPORealEarSoundLeveldB
		{
			get
			{ 
				return base.MPORealEarSoundLeveldB;					
			}
			// Is only for serialization and cloning.
			set
			{
				// Do nothing.
			}
		}
		/// <summary>
		/// Function to indicate if vocal effort should be used.
		/// </summary>
		/// <returns>Returns true if vocal effort should be used, false if not.</returns>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override bool ApplyVocalEffort
		{
			get { return false; }
		}

		/// <summary>
		/// Is set inside a sequenced group.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(true)]
		public override bool ActiveInSequence
		{
			// Always true; sequencing is set by menu item group definitions, so set values are
			// dropped.
			get { return true; }
			/// Cannot be set from outside of the class instance. It is controlled by menu item group definitions.
			// Handled by ListToSequence functions.
			set { }
		}

		/// <summary>
		/// Function type of button.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override ButtonFunctionType ButtonFunctionType
		{
			// For serialization and cloning.
			set {}
			get { return ButtonFunctionType.StandardMeasurement; }
		}

		/// <summary>
		/// Signal Sound information.
		/// </summary>
		[DefaultValue(mcfIdDefault)]
		[GlobalizedProperty("McfId", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
		[TypeConverter(typeof(SoundTitleNoiseReductionComboboxConverter))]
		public override string McfId
		{
			set
			{
				// Setting the same id again is a no-op, so no lookup, clamp or notification
				// happens.
				if (this.mcfId != value)
				{
					this.mcfId = value;

					if (ButtonConfig.MediaConfigurationCache != null)
					{
						this.sound = ButtonConfig.MediaConfigurationCache.GetSound(this.mcfId);
						if (this.sound != null)
						{
							// Lowers the level to the new sound's maximum play level, never raises
							// it.
							if (this.SoundLeveldB > this.sound.LevelMaxPlaydB)
							{
								this.SoundLeveldB = this.sound.LevelMaxPlaydB;
							}
						}
					}
					else
					{
						// Without a cache the sound is cleared so a sound from an earlier id is
						// not kept.
						this.sound = null;
					}

					this.NotifyUnspecified(value);
				}
			}

			get
			{
				if (String.IsNullOrEmpty(this.mcfId))
				{
					this.mcfId = mcfIdDefault;
				}

				if (ButtonConfig.MediaConfigurationCache != null)
				{
					// The id is resolved for the NoiseReduction modality, so the returned id can
					// differ from the stored one.
					return ButtonConfig.MediaConfigurationCache.GetSound(this.mcfId, IxbeVel.MediaConfiguration.TestModalityFlag.NoiseReduction).McfId;
				}
				else
				{
					// No import yet. Return with no control.
					return this.mcfId;
				}
			}
		}

		/// <summary>
		/// Noise reduction adaptation interval in seconds.
		/// </summary>
		[Browsable(false)]
		public override double DurationTime
		{
			get
			{
				return base.DurationTime;
			}
			set
			{
				base.DurationTime = value;
			}
		}

		// For serialization
		public override bool ShouldSerializeDurationTime()
		{
			// Duration is never written by the serializer; it is used as the adaptation interval.
			return false;
		}

		/// <summary>
		/// Noise reduction adaptation interval in seconds.
		/// </summary>
		internal int AdaptationInterval
		{
			get
			{
				// The cast truncates fractions, so a duration of 4.9 seconds reads as an interval
				// of 4.
				return (int)base.DurationTime;
			}
			set
			{
				base.DurationTime = value;
			}
		}

		/// <summary>
		/// Reference measurement time in seconds.
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public double ReferenceMeasurementTime
		{
			get
			{
				// Fixed at one second and not serialized.
				return 1;
			}
		}

		/// <summary>
		/// Save flags
		/// </summary>
		[Browsable(false)]
		[System.Xml.Serialization.XmlIgnore]
		public override ButtonSaveFlags SaveFlags
		{
			get
			{
				// Saves on both manual stop and autostop, each with STASS.
				return ButtonSaveFlags.SaveOnStopAndSTASS | ButtonSaveFlags.SaveOnAutostopAndSTASS;
			}
		}
		#endregion

		#region Public methods and properties.

		/// <summary>
		/// Default constructor.
		/// </summary>
		public NoiseReductionButtonConfig()
			: base ()
		{
		}

		/// <summary>
		/// Constructor with title as a parameter.
		/// </summary>
		/// <param name="title">Title.</param>
		public NoiseReductionButtonConfig(string title)
			: base (title)
		{
		}

		/// <summary>
		/// Constructor with title and index as parameters.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="index">The place in the user interface.</param>
		public NoiseReductionButtonConfig(string title, int index)
			: base (title, index)
		{
		}

		/// <summary>
		/// Makes a clone.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public override object Clone()
		{
			return base.Clone<NoiseReductionButtonConfig>(this);
		}
		#endregion
	}
}
