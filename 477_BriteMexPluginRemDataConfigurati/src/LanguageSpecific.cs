/*
 * Holds the language-dependent configuration: a speech banana curve, speech letters, pictures and
 * a set of default sound strings. Both constructors go through Construct, so the three child
 * objects always exist after construction. The parameterless constructor passes false, which
 * leaves the speech banana with no points. ReadOnly.LanguageSpecific calls the bool overload with
 * true when loading the language file gives back nothing; that fills the speech banana with its
 * eight default points. ReadOnly's SpeechBanana, SpeechLetters, Pictures and GetDefaultSoundPath
 * properties all read through this object.
 */
using BriteMex.Utility;

using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// The configuration data for language specific parameters.
	/// </summary>
	public class LanguageSpecific
	{
		#region Construction
		private SpeechBanana speechBanana;
		private SpeechLetters speechLetters;
		private Pictures pictures;
		/// <summary>
		/// The sound strings start as string.Empty, so their getters return null only if a setter
		/// assigns null.
		/// </summary>
		private string defaultSoundPath = string.Empty;
		private string defaultSoundReur = string.Empty;
		private string defaultSoundOcclusion = string.Empty;
		private string defaultSoundNoiseReduction = string.Empty;
		private string defaultSoundFreeStyle = string.Empty;
		private string defaultSoundRear = string.Empty;

		public LanguageSpecific()
		{
			Construct(false);
		}

		public LanguageSpecific(bool useDefault)
		{
			Construct(useDefault);
		}

		/// <summary>
		/// The flag reaches all three child constructors. SpeechBanana adds its eight built-in
		/// points only for true, and Pictures ignores the flag.
		/// </summary>
		private void Construct(bool useDefault)
		{
			speechBanana = new SpeechBanana(useDefault);
			speechLetters = new SpeechLetters(useDefault);
			pictures = new Pictures(useDefault);
		}
		#endregion
		/// <summary>
		/// The setters replace the child objects completely and accept null. ReadOnly's forwarding
		/// properties would then return that null.
		/// </summary>
		public SpeechBanana SpeechBanana
		{
			get
			{
				return speechBanana;
			}
			set
			{
				speechBanana = value;
			}
		}

		public SpeechLetters SpeechLetters
		{
			get
			{
				return speechLetters;
			}
			set
			{
				speechLetters = value;
			}
		}

		public Pictures Pictures
		{
			get
			{
				return pictures;
			}
			set
			{
				pictures = value;
			}
		}

		public string DefaultSoundPath
		{
			get
			{
				return defaultSoundPath;
			}
			set
			{
				defaultSoundPath = value;
			}
		}

		public string DefaultSoundReur
		{
			get
			{
				return defaultSoundReur;
			}
			set
			{
				defaultSoundReur = value;
			}
		}

		public string DefaultSoundOcclusion
		{
			get
			{
				return defaultSoundOcclusion;
			}
			set
			{
				defaultSoundOcclusion = value;
			}
		}

		public string DefaultSoundNoiseReduction
		{
			get
			{
				return defaultSoundNoiseReduction;
			}
			set
			{
				defaultSoundNoiseReduction = value;
			}
		}

		public string DefaultSoundFreeStyle
		{
			get
			{
				return defaultSoundFreeStyle;
			}
			set
			{
				defaultSoundFreeStyle = value;
			}
		}

		public string DefaultSoundRear
		{
			get
			{
				return defaultSoundRear;
			}
			set
			{
				defaultSoundRear = value;
			}
		}
	}
}
