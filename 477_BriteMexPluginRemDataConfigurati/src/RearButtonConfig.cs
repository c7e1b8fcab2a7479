using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using BriteMex.Plugin.Rem.Data.Configuration;
using IxbeVel.MediaConfiguration;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Rear button data.
	/// </summary>
	[TypeConverter(typeof(BriteMex.Utility.ExpandableObjectConverter<RearButtonConfig, MeasurementSettingsNotificationID>))]
	public class RearButtonConfig : RemButtonConfig, IButtonConfig
	{
		#region Support variables.

		// Mpo configuration.
		private MpoConfig mpoConfig;

		/// <summary>
		/// Default speech-type sound used when the stored id is null or empty.
		/// </summary>
		private const string mcfIdDefault = "ISTS_16bit_60sec.wav";
		private const bool activeInSequenceDefault = false;
		/// <summary>
		/// Unlike the other buttons, sequence membership is stored and user editable here,
		/// defaulting to off.
		/// </summary>
		private bool activeInSequence = activeInSequenceDefault;

		#endregion

		#region Public methods and properties.
		/// <summary>
		/// Constructor.
		/// </summary>
		public RearButtonConfig()
		{
		}

		/// <summary>
		/// Main constructor.
		/// </summary>
		/// <param name="mainTitle">Main title of the button.</param>
		/// <param name="index">The place in the user interface.</param>
		/// <param name="mpoConfig">Mpo configuration.</param>
		public RearButtonConfig(string mainTitle, int index, MpoConfig mpoConfig)
			: base (mainTitle, index)
		{
			// The MPO configuration is held by reference and used whenever the function type is
			// MPO.
			this.mpoConfig = mpoConfig;
		}

		#endregion

		#region Protected methods and properties.

		/// <summary>
		/// Function type of button.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[TypeConverter(typeof(RearButtonFunctionTypeConverter))]
		public override ButtonFunction ButtonFunction
		{
			get
			{
				return base.ButtonFunction;
			}
			set
			{
				// Only File, MPO and Live are allowed; anything else goes to the range exception
				// before being stored.
				switch (value)
				{
					case ButtonFunction.File:
					case ButtonFunction.MPO:
					case ButtonFunction.Live:
						break;
					default:
						ThrowRangeException("ButtonFunction", value, new[] { ButtonFunction.File, ButtonFunction.MPO, ButtonFunction.Live });
						break;
				}

				base.ButtonFunction = value;
			}
		}

		/// <summary>
		/// Signal Sound information.
		/// </summary>
		[DefaultValue(mcfIdDefault)]
		[GlobalizedProperty("McfId", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
		[TypeConverter(typeof(SoundTitleRearComboboxConverter))]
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
					// The id is resolved for the Rear modality, so the returned id can differ from
					// the stored one.
					return ButtonConfig.MediaConfigurationCache.GetSound(this.mcfId, IxbeVel.MediaConfiguration.TestModalityFlag.Rear).McfId;
				}
				else
				{
					// No import yet. Return with no control.
					return this.mcfId;
				}
			}
		}

		/// <summary>
		/// Signal Sound information.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		string IButtonConfig.McfId
		{
			get
			{
				// In MPO mode the interface reads the MPO settings; this needs a non-null
				// mpoConfig, which the parameterless constructor does not set.
				if (this.ButtonFunctionType == BriteMex.Plugin.Rem.Data.Configuration.ButtonFunctionType.MPO)
				{
					return this.mpoConfig.McfId;
				}
				else
				{
					return this.McfId;
				}
			}
			set
			{
				// Writes always go to this button's own id, even in MPO mode, so a read after a
				// write can return a different value.
				this.McfId = value;
			}
		}

		/// <summary>
		/// Sound information.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		IxbeVel.MediaConfiguration.Sound IButtonConfig.Sound
		{
			// This is a read only option.
			get
			{
				if (this.ButtonFunctionType == BriteMex.Plugin.Rem.Data.Configuration.ButtonFunctionType.MPO)
				{
					return this.mpoConfig.Sound;
				}
				else
				{
					return this.Sound;
				}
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
			get
			{
				// Vocal effort applies only from 50 to 85 dB inclusive and only for speech,
				// practice or instruction sounds; for example, 65 dB speech gives true and 90 dB
				// speech gives false.
				if (this.SoundLeveldB >= 50 && this.SoundLeveldB <= 85)
				{
					// Reads Sound, so a level in range with no resolved sound depends on Sound
					// being non-null.
					if (this.Sound.SignalType == SignalType.Speech ||
						 this.Sound.SignalType == SignalType.Practice ||
						 this.Sound.SignalType == SignalType.Instructions)
					{
						return true;
					}
				}
				
				return false;
			}
		}

		/// <summary>
		/// Function to indicate if vocal effort should be used.
		/// </summary>
		/// <returns>Returns true if vocal effort should be used, false if not.</returns>
		[System.Xml.Serialization.XmlIgnore]
		bool IButtonConfig.ApplyVocalEffort
		{
			get
			{
				if (this.ButtonFunctionType == BriteMex.Plugin.Rem.Data.Configuration.ButtonFunctionType.MPO)
				{
					return this.mpoConfig.ApplyVocalEffort;
				}
				else
				{
					return this.ApplyVocalEffort;
				}
			}
		}

		/// <summary>
		/// Function type of button.
		/// </summary>
		[Browsable(false)]
		public override ButtonFunctionType ButtonFunctionType
		{
			get
			{
				return base.ButtonFunctionType;
			}
			set
			{
				// Only StandardMeasurement and MPO are accepted as function types.
				switch (value)
				{
					case ButtonFunctionType.StandardMeasurement:
					case ButtonFunctionType.MPO:
						break;
					default:
						ThrowRangeException("ButtonFunction", value, ButtonFunctionType.StandardMeasurement, ButtonFunctionType.MPO);
						break;
				}

				base.ButtonFunctionType = value;
			}
		}

		/// <summary>
		/// Sound level in dBHL.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		int IButtonConfig.SoundLevel
		{
			// In MPO mode the level source depends on the global fitting mode: real ear when it is
			// None, coupler otherwise.
			get
			{
				// Check buttonFunctionType is MPO.
				if (this.ButtonFunctionType == BriteMex.Plugin.Rem.Data.Configuration.ButtonFunctionType.MPO)
				{
					// Return a MPO-type value.
					if (RemMeasurement.FittingSetMode.FittingMode == BriteMex.Plugin.Rem.Types.FittingMode.None)
					{
						// Return a MPO Real ear value.
						return this.MPORealEarSoundLevel;
					}
					else
					{
						// Return a MPO coupler value.
						return this.MPOCouplerSoundLevel;
					}
				}
				else
				{
					return this.SoundLevel;
				}
			}
			set
			{
				// Writes always change the normal level, never an MPO level.
				this.SoundLevel = value;
			}
		}

		/// <summary>
		/// Sound level in dBHL.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		double IButtonConfig.SoundLeveldB
		{
			get
			{
				// Check buttonFunctionType is MPO.
				if (this.ButtonFunctionType == BriteMex.Plugin.Rem.Data.Configuration.ButtonFunctionType.MPO)
				{
					// Return a MPO-type value.
					if (RemMeasurement.FittingSetMode.FittingMode == BriteMex.Plugin.Rem.Types.FittingMode.None)
					{
						// Return a MPO Real ear value.
						return this.MPORealEarSoundLeveldB;
					}
					else
					{
						// Return a MPO coupler value.
						return this.MPOCouplerSoundLeveldB;
					}
				}
				else
				{
					return this.SoundLeveldB;
				}
			}
			set
			{
				// Writes always change the normal level, never an MPO level.
				this.SoundLeveldB = value;
			}			
		}

		/// <summary>
		/// Stimuli spectrum type. (StimSpectrumType)
		/// Spectrum Types:  <br> None = 0;<br> Tob = 1;<br> Fft = 2;<br> Fft2 = 3;<br> FftTob = 4; <br> Swept = 5; <br> Jents = 6; <br> Cstim = 8; <br> ExFft = 9;
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		BriteMex.Plugin.Rem.Data.StateStore.SpectrumType IButtonConfig.SpectrumType
		{
			get
			{
				// Check buttonFunctionType is MPO.
				if (this.ButtonFunctionType == BriteMex.Plugin.Rem.Data.Configuration.ButtonFunctionType.MPO)
				{
					// In MPO mode the spectrum comes from the MPO configuration, which is always
					// Fft.
					return this.mpoConfig.SpectrumType;
				}
				else
				{
					return this.SpectrumType;
				}
			}
			set
			{
				// Writes always go to this button's own spectrum type.
				this.SpectrumType = value;
			}			
		}

		/// <summary>
		/// Test duration time in seconds.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		double IButtonConfig.DurationTime
		{
			get
			{
				// Check buttonFunctionType is MPO.
				if (this.ButtonFunctionType == BriteMex.Plugin.Rem.Data.Configuration.ButtonFunctionType.MPO)
				{
					// In MPO mode the duration comes from the MPO configuration, where 0 means it
					// runs until pressed again.
					return this.mpoConfig.DurationTime;
				}
				else
				{
					return this.DurationTime;
				}
			}
			set
			{
				// Writes always go to this button's own duration.
				this.DurationTime = value;
			}
		}

		/// <summary>
		/// Is inside a sequenced group.
		/// </summary>
		[DefaultValue(activeInSequenceDefault)]
		[GlobalizedProperty("ActiveInSequence", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
		[TypeConverter(typeof(Utility.YesNoConverter))]
		public override bool ActiveInSequence 
		{
			get { return this.activeInSequence; }
			set { this.SetAndNotify(ref this.activeInSequence, value); }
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
				// Saves on stop and autostop with LTASS, and on autostop with peak.
				return ButtonSaveFlags.SaveOnStopAndLTASS | ButtonSaveFlags.SaveOnAutostopAndLTASS | ButtonSaveFlags.SaveOnAutostopAndPeak;
			}
		}

		/// <summary>
		/// Make a clone.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public override object Clone()
		{
			RearButtonConfig clonedObject =  (RearButtonConfig)base.Clone<RearButtonConfig>(this);
			// The MPO configuration is copied as a reference, so the clone and the original share
			// one MpoConfig.
			clonedObject.mpoConfig = this.mpoConfig;
			return clonedObject; 
		}
		#endregion
	}
}
