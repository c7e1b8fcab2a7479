using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI.QuickSin
{
	/// <summary>
	/// What a sentence of a configured QuickSIN list needs besides its raw data: which recording
	/// is played, so that its start and end are taken from the matching times. A QuickSIN list
	/// file has four recordings (standard, speech and noise separated, HFE and HFE low-pass), each
	/// with its own sentence times. The HFE test types play their own recordings; the others play
	/// the separated one when speech and noise are separated, else the standard one.
	/// </summary>
	internal class CreateSentenceInfo
	{
		internal CreateSentenceInfo(bool speechAndNoiseAreSeparated, QuickSinTestType testType)
		{
			SpeechAndNoiseAreSeparated = speechAndNoiseAreSeparated;
			TestType = testType;
		}

		internal bool SpeechAndNoiseAreSeparated { get; private set; }

		internal QuickSinTestType TestType { get; private set; }

		internal int GetStart(SentenceDataTime sentenceDataTime)
		{
			switch (TestType)
			{
				case QuickSinTestType.HFE:
					return sentenceDataTime.StartHfe;
				case QuickSinTestType.HFELP:
					return sentenceDataTime.StartHfeLp;
				default:
					return SpeechAndNoiseAreSeparated ? sentenceDataTime.StartSeparated : sentenceDataTime.StartStandard;
			}
		}

		internal int GetEnd(SentenceDataTime sentenceDataTime)
		{
			switch (TestType)
			{
				case QuickSinTestType.HFE:
					return sentenceDataTime.EndHfe;
				case QuickSinTestType.HFELP:
					return sentenceDataTime.EndHfeLp;
				default:
					return SpeechAndNoiseAreSeparated ? sentenceDataTime.EndSeparated : sentenceDataTime.EndStandard;
			}
		}

		/// <summary>
		/// The wave file of the list whose times GetStart and GetEnd give.
		/// </summary>
		internal string GetWaveFile(SentenceListFile sentenceListFile)
		{
			switch (TestType)
			{
				case QuickSinTestType.HFE:
					return sentenceListFile.HfeWaveFile;
				case QuickSinTestType.HFELP:
					return sentenceListFile.HfeLpWaveFile;
				default:
					return SpeechAndNoiseAreSeparated ? sentenceListFile.SeparatedWaveFile : sentenceListFile.StandardWaveFile;
			}
		}
	}
}
