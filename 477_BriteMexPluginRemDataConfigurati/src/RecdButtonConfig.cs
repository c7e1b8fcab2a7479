using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Recd button data.
	/// </summary>
	[TypeConverter(typeof(BriteMex.Utility.ExpandableObjectConverter<RecdButtonConfig, MeasurementSettingsNotificationID>))]
	public class RecdButtonConfig : RemButtonConfig
	{
		#region Support variables.

		/// <summary>
		/// Used when the stored sound id is null or empty; the getter writes it back into the field
		/// before any cache lookup.
		/// </summary>
		private const string mcfIdDefault = "Pink Noise.wav";
		private BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource soundSource =
			BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.Recd;

		#endregion

		#region Public methods and properties.
		/// <summary>
		/// Constructor.
		/// </summary>
		public RecdButtonConfig()
		{
			// Only the parameterless constructor sets the spectrum to Tob; the title constructor
			// keeps the base default.
			this.SpectrumType = StateStore.SpectrumType.Tob;
		}

		/// <summary>
		/// Constructor for a specific title.
		/// </summary>
		/// <param name="title">Title of new object.</param>
		public RecdButtonConfig(string title)
			: base (title)
		{
		}

		/// <summary>
		/// Used only for serialization and cloning.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override ButtonFunction ButtonFunction
		{
			// Fixed to RECD; the setter ignores any value so deserialized or cloned data cannot
			// change it.
			get { return ButtonFunction.RECD; }

			// Is only for serialization and cloning.
			set
			{
				// Do nothing.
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
				// Saves only on autostop with STASS, never on a manual stop.
				return ButtonSaveFlags.SaveOnAutostopAndSTASS;
			}
		}

		/// <summary>
		/// Is only for serialization and cloning.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource SoundSource
		{
			get { return this.soundSource; }

			// Is only for serialization and cloning.
			set
			{
				// Only Recd and ReorRecd are accepted; any other source throws, so deserialized
				// data with another source fails here.
				switch (value)
				{
					case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.Recd:
					case BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource.ReorRecd:
						this.soundSource = value;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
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
		/// Sound level in dB.
		/// </summary>
		[Browsable(false)]
		public override double SoundLeveldB
		{
			get
			{
				return base.SoundLeveldB;
			}
			set
			{
				base.SoundLeveldB = value;
			}
		}

		/// <summary>
		/// Test duration time in seconds.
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

		/// <summary>
		/// Is set inside a sequenced group.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(true)]
		public override bool ActiveInSequence
		{
			// Always true; the setter discards values because sequencing is controlled by menu
			// item group definitions.
			get { return true; }
			/// Cannot be set from outside of the class instance. It is controlled by menu item group definitions.
			// Handled by ListToSequence functions.
			set {}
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
		/// Function type of button.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public override ButtonFunctionType ButtonFunctionType
		{
			// For serialization and cloning.
			set {} // Is only for serialization and cloning.
			get { return ButtonFunctionType.StandardMeasurement; }
		}

		/// <summary>
		/// Signal Sound information.
		/// </summary>
		[DefaultValue(mcfIdDefault)]
		[Browsable(false)]
		[GlobalizedProperty("McfId", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
		[TypeConverter(typeof(SoundTitleReurComboboxConverter))]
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
							// Lowers the level to the new sound's maximum play level, but never
							// raises it.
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

					// Notification comes after the clamp, so listeners see the adjusted level.
					this.NotifyUnspecified(value);
				}
			}

			get
			{
				// A null or empty id is replaced by the default, which changes the field as a side
				// effect of reading.
				if (String.IsNullOrEmpty(this.mcfId))
				{
					this.mcfId = mcfIdDefault;
				}

				if (ButtonConfig.MediaConfigurationCache != null)
				{
					// The cache resolves the stored id against the Recording1 modality, so the
					// returned id can differ from the stored one.
					return ButtonConfig.MediaConfigurationCache.GetSound(this.mcfId, IxbeVel.MediaConfiguration.TestModalityFlag.Recording1).McfId;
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
		[Browsable(false)]
		protected override double DefaultDurationTime
		{
			// Five seconds is used when no duration has been set.
			get { return 5; }
		}

		/// <summary>
		/// Make a clone.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public override object Clone()
		{
			return base.Clone<RecdButtonConfig>(this);
		}
		#endregion
	}
}
