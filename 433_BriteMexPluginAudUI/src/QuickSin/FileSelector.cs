using System.IO;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.QuickSin
{
	/// <summary>
	/// Gives the wave files of the selected QuickSIN lists in playing order. The order and the
	/// cursor are those of the sentence settings (GetNextSentenceList), so the lists that
	/// QuickSINSentenceLists builds from the same settings play in the order shown.
	/// </summary>
	internal class FileSelector
	{
		private readonly IConfiguration configuration;
		private readonly ConfigLoader configLoader;
		private readonly QuickSinSentenceSettings sentenceSettings;

		internal FileSelector(IConfiguration configuration, ConfigLoader configLoader, QuickSinSentenceSettings sentenceSettings)
		{
			this.configuration = configuration;
			this.configLoader = configLoader;
			this.sentenceSettings = sentenceSettings;
		}

		/// <summary>
		/// The file of the next selected list, or null when none is left (the settings then start
		/// over).
		/// </summary>
		internal string GetNextWaveFile()
		{
			return GetWaveFile(sentenceSettings.GetNextSentenceList(configLoader.QuickSinConfiguration, TestType));
		}

		/// <summary>
		/// The file of the selected list with this signed list id (the id the score control
		/// jumps to). The settings' cursor is moved onto that list, so GetNextWaveFile goes on with
		/// the list after it. Null when no selected list has the id.
		/// </summary>
		internal string GetWaveFileFromIndex(int signedListId)
		{
			sentenceSettings.ResetConfigIndex();
			SentenceListFile sentenceListFile;
			while ((sentenceListFile = sentenceSettings.GetNextSentenceList(configLoader.QuickSinConfiguration, TestType)) != null)
			{
				if (sentenceListFile.SignedListId == signedListId)
					return GetWaveFile(sentenceListFile);
			}
			return null;
		}

		private QuickSinTestType TestType
		{
			get { return configuration.QuickSINMeasurementSettings.SelectedTestType; }
		}

		private string GetWaveFile(SentenceListFile sentenceListFile)
		{
			if (sentenceListFile == null)
				return null;
			var info = new CreateSentenceInfo(configuration.QuickSINMeasurementSettings.AreSpeechAndNoiseSeparated(), TestType);
			return Path.Combine(configLoader.MaterialFolder, info.GetWaveFile(sentenceListFile));
		}
	}
}
