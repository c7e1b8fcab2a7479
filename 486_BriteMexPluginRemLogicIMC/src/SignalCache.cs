/*
 * Maps each signal type to its Sound and answers questions about which signals exist. It reports
 * the signals as bit masks, looks up titles and properties, and picks a valid or fallback signal
 * for a test modality. Most entries come from the media configuration cache by file name. Three
 * are built in code: PatientStimulus, InternalRECD and ExternalRECD. The bit-mask queries filter
 * the Sound values by modality flag or category, then find each Sound's key again by searching the
 * dictionary. Lookups by type fall back to the default key, WhiteNoise, when the type is missing.
 */
namespace BriteMex.Plugin.Rem.Logic.IMC
{
	using System;
	using System.Collections.Generic;
	using IxbeVel.MediaConfiguration;
	using System.Linq;
	using static BriteMex.Plugin.Rem.Types;

	public class SignalCache
	{
		/// <summary>
		/// Default for most areas 
		/// </summary>
		protected TIGSignalType defaultSoundKey;
		protected Dictionary<TIGSignalType, Sound> signals = new Dictionary<TIGSignalType, Sound>();

		/// <summary>
		/// Fills the 17 entries once. Dictionary.Add throws if a key repeats, so each signal type
		/// can appear only once.
		/// </summary>
		public SignalCache(MediaConfigurationCache mediaConfigurationCache)
		{
			signals.Add(TIGSignalType.Chirp,				mediaConfigurationCache.GetSound("ToneSweep.wav"));
			signals.Add(TIGSignalType.WhiteNoise,			mediaConfigurationCache.GetSound("White Noise.wav"));
			signals.Add(TIGSignalType.PinkNoise,			mediaConfigurationCache.GetSound("Pink Noise.wav"));
			signals.Add(TIGSignalType.SpeechNoiseANSI,		mediaConfigurationCache.GetSound("Speech Noise ANSI.wav"));
			// Only this entry sets its flags in code: it matches Reur or Reor modality queries and
			// the Ppa category.
			signals.Add(TIGSignalType.PatientStimulus,		new Sound { Title = "Patient Stimulus", Category = Category.Ppa, TestModalityFlag = TestModalityFlag.Reur | TestModalityFlag.Reor });
			signals.Add(TIGSignalType.Babble,				mediaConfigurationCache.GetSound("Babble.wav"));
			signals.Add(TIGSignalType.ILTASS,				mediaConfigurationCache.GetSound("ILTASS.wav"));
			signals.Add(TIGSignalType.ICRA2PB1F1MN,			mediaConfigurationCache.GetSound("ICRA-2PB-1F1M-N.mp3"));
			signals.Add(TIGSignalType.ICRA3BSMNFN,			mediaConfigurationCache.GetSound("ICRA-3BSMN-F-N.mp3"));
			signals.Add(TIGSignalType.ICRA3BSMNMN,			mediaConfigurationCache.GetSound("ICRA-3BSMN-M-N.mp3"));
			signals.Add(TIGSignalType.ICRA6PBN,				mediaConfigurationCache.GetSound("ICRA-6PB-N.mp3"));
			signals.Add(TIGSignalType.ICRAURGNMN,			mediaConfigurationCache.GetSound("ICRA-URGN-M-N.mp3"));
			signals.Add(TIGSignalType.ISTS,					mediaConfigurationCache.GetSound("ISTS_16bit_60sec.wav"));
			signals.Add(TIGSignalType.RainbowPassage,		mediaConfigurationCache.GetSound("Rainbow passage.mp3"));
			signals.Add(TIGSignalType.InternalRECD,			new Sound { Title = "Internal RECD" });
			signals.Add(TIGSignalType.ExternalRECD,			new Sound { Title = "External RECD" });
			signals.Add(TIGSignalType.ThirdOctSweep,		mediaConfigurationCache.GetSound("ThirdOctSweep.wav"));

			// Fallback used by GetSound and by the Recd case of GetDefaultSignalType.
			defaultSoundKey = TIGSignalType.WhiteNoise;
		}

		/// <summary>
		/// Shows all available signals as a bit pattern
		/// </summary>
		public Int32 BitPattern
		{
			get 
			{
				return CreateBitPattern(signals.Keys);
			}
		}

		/// <summary>
		/// Sets bit n for each type whose enum value is n. For example, types with values 2 and 5
		/// give 0x0001 | 0x0004 | 0x0020 = 0x0025.
		/// </summary>
		private Int32 CreateBitPattern(IEnumerable<TIGSignalType> signalKeys)
		{
			// Bit 0 is always set, even when no signal matches.
			Int32 result = 0x0001;

			foreach (var signal in signalKeys)
				result |= 1 << (Int32)signal;

			return result;
		}

		public Int32 GetBitPattern(TestModalityFlag testModalityFlag)
		{
			IEnumerable<Sound> sounds = GetSounds(testModalityFlag);
			return CreateBitPattern(sounds);
		}

		private IEnumerable<Sound> GetSounds(TestModalityFlag testModalityFlag)
		{
			return signals.Values.Where(x => (x.TestModalityFlag & testModalityFlag) != 0);
		}

		public Int32 GetBitPattern(Category category)
		{
			IEnumerable<Sound> sounds = GetSounds(category);
			return CreateBitPattern(sounds);
		}

		private IEnumerable<Sound> GetSounds(Category category)
		{
			// Category.None selects every sound. Any other category keeps sounds that share at
			// least one flag bit with it.
			return signals.Values.Where(x => ((x.Category & category) != 0) || category == Category.None);
		}

		private Int32 CreateBitPattern(IEnumerable<Sound> sounds)
		{
			IEnumerable<TIGSignalType> signalList = SignalTypesFromSounds(sounds);
			return CreateBitPattern(signalList);
		}

		private IEnumerable<TIGSignalType> SignalTypesFromSounds(IEnumerable<Sound> sounds)
		{
			// Finds each Sound's key again by comparing values with ==. If one Sound object sits
			// under two keys, the first key found wins. Results equal to Tone are dropped.
			return sounds
							.Select(x => signals.FirstOrDefault(kvp => kvp.Value == x).Key)
							.Where(x => x != TIGSignalType.Tone);
		}

		/// <summary>
		/// For an unknown type the SignalProperties is returned as newly constructed, with nothing
		/// filled in.
		/// </summary>
		internal SignalProperties GetSignalProperties(TIGSignalType signalType)
		{
			SignalProperties result = new SignalProperties();

			Sound sound;
			if (signals.TryGetValue(signalType, out sound))
			{
                result.Title.SetString(sound.Title, EncodingCode.Windows1252);
				result.MaxSignalLevel = sound.LevelMaxPlay;
				// Scales by 100 and truncates, so a Duration of 60.257 becomes 6025.
				result.Duration = (int)(sound.Duration * 100.0);
			}

			return result;
		}

		/// <summary>
		/// Encodes as ASCII, whose encoder writes '?' for characters outside ASCII. An unknown type
		/// gives an empty array.
		/// </summary>
		public byte[] GetSignalName(TIGSignalType value)
		{
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

            if (signals.ContainsKey(value))
                return encoding.GetBytes(signals[value].Title);
			else // if its an unknown signal return empty string 
				return encoding.GetBytes(String.Empty);
		}

		public TOCResult IsSignalSupported(TIGSignalType value)
		{
			if(signals.ContainsKey(value))
                return TOCResult.Success;

			// return UnSupportedSignalType
			return TOCResult.UnsupportedSignalType;
		}

		/// <summary>
		/// Keeps the requested type only if it is among the candidates for the modality, or for the
		/// Mpo category when mpo is true. Otherwise it returns the modality default, which can be a
		/// type that is not among the candidates.
		/// </summary>
		public TIGSignalType GetSelectedOrDefault(TIGSignalType signalType, TestModality tm, bool mpo = false)
		{
            IEnumerable<TIGSignalType> sounds;
			if (mpo)
				sounds = SignalTypesFromSounds(GetSounds(Category.Mpo));
			else
				sounds = SignalTypesFromSounds(GetSounds(IMCCommandHandler.Tm2TmFlag(tm)));

			if (sounds.Contains(signalType))
				return signalType;

			// Return the default 
			return GetDefaultSignalType(tm);
		}

		/// <summary>
		/// An unknown type returns the WhiteNoise sound rather than throwing.
		/// </summary>
		public Sound GetSound(TIGSignalType signalType)
		{
			if (signals.ContainsKey(signalType))
				return signals[signalType];
			else
				return signals[defaultSoundKey];
		}

        /// <summary>
        /// With defaultSoundKey as this constructor sets it, every case returns WhiteNoise. Only
        /// Recd follows defaultSoundKey if a derived class changes it.
        /// </summary>
        public TIGSignalType GetDefaultSignalType(TestModality testmodalityType)
        {
            switch (testmodalityType)
            {
                case TestModality.Audiometry:
                case TestModality.Tympanometry:
                    return TIGSignalType.WhiteNoise;

                case TestModality.Recd:
                    return defaultSoundKey;

                default: return TIGSignalType.WhiteNoise;
            }
        }
	}
}
