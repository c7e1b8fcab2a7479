using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.ComponentModel;
using BriteMex.Plugin.Rem.Data.StateStore;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Utility;
using IxbeVel.MediaConfiguration;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Mpo configuration
	/// </summary>
	public class MpoConfig : RemExpandableOption<MeasurementSettingsNotificationID>
	{
		#region Support variables

		// Support variables.
		protected Sound sound = null;
		private const string defaultMcfId = "ThirdOctSweep.wav";

		/// <summary>
		/// Stored in tenths of a dB, so 850 means 85.0 dB.
		/// </summary>
		private const int defaultSoundLevel = 850;
		private const double minSoundleveldB = 40;
		private const double maxSoundleveldB = 90;
		/// <summary>
		/// Zero means the MPO test runs until the button is pressed a second time.
		/// </summary>
		private const double defaultdurationTime = 0;

		private double durationTime = defaultdurationTime;
		protected string mcfId = "";

		private int soundLevel = defaultSoundLevel;
		/// <summary>
		/// Levels snap to multiples of 50 tenths, which is 5 dB steps.
		/// </summary>
		private int stepSize = 50;

		#endregion

		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		public MpoConfig()
			: base (MeasurementSettingsNotificationID.Unspecified)
		{
		}

		/// <summary>
		/// Applies the MPO settings to a clone of an IButtonConfig.
		/// </summary>
		/// <param name="orgConfig">Original IButtonConfig object to apply the MPO settings to.</param>
		/// <returns>Cloned IButtonConfig object with the MPO settings.</returns>
		public IButtonConfig ApplyMpoConfig(IButtonConfig orgConfig)
		{
			// The cast throws unless the configuration is a RearButtonConfig; the original is left
			// unchanged.
			RearButtonConfig remButtonConfig = (RearButtonConfig)orgConfig.Clone();

			// The function type is set to MPO first so the later writes are checked by the MPO
			// rules, and the McfId setter still clamps the level before SoundLevel overwrites it.
			remButtonConfig.ButtonFunctionType = this.ButtonFunctionType;
			remButtonConfig.SoundSource = this.SoundSource;
			remButtonConfig.ButtonFunction = this.ButtonFunction;
			remButtonConfig.McfId = this.McfId;
			remButtonConfig.SpectrumType = this.SpectrumType;
			remButtonConfig.SoundLevel = this.SoundLevel;
			remButtonConfig.DurationTime = this.DurationTime;

			return remButtonConfig;
		}

		#endregion

		#region Protected methods and properties.

		/// <summary>
		/// Function type of button.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		internal ButtonFunctionType ButtonFunctionType
		{
			get
			{
				return ButtonFunctionType.MPO;
			}
		}

		/// <summary>
		/// Which sound source to use.
		/// </summary>
		/// <remarks>SoundSource is not used in the MPO-option because this object is stored inside another object.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		internal SoundSource SoundSource
		{
			get
			{
				return SoundSource.None;
			}
		}

		/// <summary>
		/// Button function type for storage file, live or none-file handling.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		internal ButtonFunction ButtonFunction
		{
			get
			{
				return ButtonFunction.MPO;
			}
		}

		/// <summary>
		/// Signal Sound information.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		internal Sound Sound
		{
			// This is a read only option.
			get
			{
				if (this.sound == null)
				{
					// Loaded lazily and cached until the id changes; this relies on a non-null
					// media cache.
					this.sound = ButtonConfig.MediaConfigurationCache.GetSound(this.McfId);
				}

				return this.sound;
			}
		}

		/// <summary>
		/// Signal Sound information.
		/// </summary>
		[DefaultValue(defaultMcfId)]
		[GlobalizedProperty("McfId", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
		[TypeConverter(typeof(SoundTitleMPOComboboxConverter))]
		[System.Xml.Serialization.XmlIgnore]
		public virtual string McfId
		{
			set
			{
				if (this.mcfId != value)
				{
					this.mcfId = value;
					// Clears the cached sound so the next read loads the sound for the new id.
					this.sound = null;
					this.NotifyUnspecified(value);
				}
			}

			get
			{
				if (String.IsNullOrEmpty(this.mcfId))
				{
					mcfId = defaultMcfId;
					sound = null;
				}

				return this.mcfId;
			}
		}

		/// <summary>
		/// Sound level in dBHL.
		/// </summary>
		[DefaultValue(defaultSoundLevel)]
		public virtual int SoundLevel
		{
			set
			{
				// Rounds half up to the nearest step; for example, 873 has remainder 23, becomes
				// 850, and 875 becomes 900.
				int remainder = value % stepSize;
				value -= remainder;
				if (remainder >= stepSize / 2)
				{
					value += stepSize;
				}
				// After rounding the value is limited to 400 to 900 tenths, that is 40 to 90 dB.
				SetAndNotify(ref soundLevel, value, 400, 900);
			}
			get
			{
				return this.soundLevel;
			}
		}

		/// <summary>
		/// Sound level in dBHL.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[GlobalizedProperty("SoundLeveldB", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
		public virtual double SoundLeveldB
		{
			get
			{
				// Converts tenths to dB; for example, 850 gives 85.0.
				return Math.Round((double)this.SoundLevel / 10.0, 1);
			}
			set
			{
				if (!CheckRange(value, minSoundleveldB, maxSoundleveldB))
				{
					ThrowRangeException(value.ToString(), value, minSoundleveldB, maxSoundleveldB);
				}

				// Truncates to tenths before rounding to steps; for example, 62.49 becomes 624,
				// then 600, which is 60 dB.
				this.SoundLevel = (int)(value * 10.0);
			}
		}

		/// <summary>
		/// Function to indicate if vocal effort should be used.
		/// </summary>
		/// <returns>Returns true if vocal effort should be used, false if not.</returns>
		public bool ApplyVocalEffort
		{
			get
			{
				// Mpo
				// No Vocal effort functionality.
				return false;
			}
		}

		/// <summary>
		/// Test duration time in seconds.
		/// </summary>
		[DefaultValue(defaultdurationTime)]
		[GlobalizedProperty("DurationTime", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
		public virtual double DurationTime
		{
			get
			{
				// 0 =  MPO until button is pressed second time.
				return this.durationTime;
			}
			set
			{
				// 0 =  MPO until button is pressed second time.
				SetAndNotify(ref this.durationTime, value, 0, 120);
			}
		}

		/// <summary>
		/// Stimuli spectrum type. (SpectrumType)
		/// 
		/// Tob: 12 1/3 octave steps between 125Hz and 8kHz
		/// Fft: 31 steps between 20Hz and 20kHz
		/// Fft2: 35 steps between 20Hz and 20kHz
		/// FftTob: 12 steps between 20Hz and 10kHz
		/// Swept: Swept.
		/// Jents: Jents.
		/// Cstim: C-stim measurement
		/// ExFft: Extended fft spectrum. 31 steps between 20Hz and 20kHz
		/// </summary>
		public SpectrumType SpectrumType
		{
			get
			{
				// Always Fft for MPO; there is no setter.
				return SpectrumType.Fft;
			}
		}

		/// <summary>
		/// Makes a clone.
		/// </summary>
		/// <returns>The cloned object.</returns>
		public override object Clone()
		{
			return base.Clone<MpoConfig>(this);
		}
		#endregion
	}
}
