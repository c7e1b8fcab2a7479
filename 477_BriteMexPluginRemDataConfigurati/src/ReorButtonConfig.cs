using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Reor button data.
	/// </summary>
	public class ReorButtonConfig : RemButtonConfig
	{
		#region Support variables

		/// <summary>
		/// Used when the stored sound id is null or empty; the getter writes it back into the
		/// field.
		/// </summary>
		private const string mcfIdDefault = "Pink Noise.wav";

		#endregion

		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		public ReorButtonConfig() : base ()
		{
		}

		/// <summary>
		/// Constructor for a specific title.
		/// </summary>
		/// <param name="title">Title of new object.</param>
		public ReorButtonConfig(string title)
			: base (title)
		{
		}
		#endregion

		#region Protected methods and properties

		/// <summary>
		/// Get ButtonFunction.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override ButtonFunction ButtonFunction
		{
			// Fixed to File; the setter ignores values so serialized data cannot change it.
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
			// Always true; sequencing is controlled by menu item group definitions, so set values
			// are dropped.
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
			set { } // Is only for serialization and cloning.
			get { return ButtonFunctionType.StandardMeasurement; }
		}

		/// <summary>
		/// Signal Sound information.
		/// </summary>
		[DefaultValue(mcfIdDefault)]
		[GlobalizedProperty("McfId", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
		[TypeConverter(typeof(SoundTitleReorComboboxConverter))]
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
					// The id is resolved for the Reer2 modality, so the returned id can differ
					// from the stored one.
					return ButtonConfig.MediaConfigurationCache.GetSound(this.mcfId, IxbeVel.MediaConfiguration.TestModalityFlag.Reer2).McfId;
				}
				else
				{
					// No import yet. Return with no control.
					return this.mcfId;
				}
			}
		}

		/// <summary>
		/// Default test duration time in seconds.
		/// </summary>
		protected override double DefaultDurationTime
		{
			get { return 5; }
		}
		#endregion

		/// <summary>
		/// Make a clone.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public override object Clone()
		{
			return base.Clone<ReorButtonConfig>(this);
		}
	}
}
