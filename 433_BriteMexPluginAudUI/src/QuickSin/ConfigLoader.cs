using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI.QuickSin
{
	/// <summary>
	/// Reads the QuickSIN material configuration: the registry value "Material Path" under
	/// HKLM\...\QuickSIN Configuration names the material folder, and the folder's
	/// QuickSINSentence.config (XML of a QuickSinConfiguration) lists the sentence list files with
	/// their sentences, times and wave files. Like the LIPread material (LIPreadSentence.config).
	/// </summary>
	internal class ConfigLoader
	{
		internal const string ConfigFileName = "QuickSINSentence.config";

		/// <summary>
		/// The last configuration read successfully, or null.
		/// </summary>
		internal QuickSinConfiguration QuickSinConfiguration { get; private set; }

		/// <summary>
		/// The folder of QuickSinConfiguration; its wave file names are relative to it.
		/// </summary>
		internal string MaterialFolder { get; private set; }

		/// <summary>
		/// Each failure is returned, not thrown; an exception while reading becomes
		/// ExceptionEncountered with the exception attached.
		/// </summary>
		internal QuickSINConfigReadingInfo LoadConfiguration()
		{
			try
			{
				using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(QuickSINConfigReadingInfo.RegistryKey))
				{
					if (regKey == null)
						return new QuickSINConfigReadingInfo(QuickSINConfigReadingResult.RegistryKeyNotFound);

					var folderPath = regKey.GetValue(QuickSINConfigReadingInfo.MaterialPath) as string;
					if (folderPath == null)
						return new QuickSINConfigReadingInfo(QuickSINConfigReadingResult.PathIsNull);

					if (!Directory.Exists(folderPath))
						return new QuickSINConfigReadingInfo(QuickSINConfigReadingResult.PathNotFound, folderPath);

					var filePath = Path.Combine(folderPath, ConfigFileName);
					if (!File.Exists(filePath))
						return new QuickSINConfigReadingInfo(QuickSINConfigReadingResult.FileNotFound, folderPath, filePath);

					OdsTrace.Instance.WriteVerbose("Reading QuickSIN configuration from " + filePath);
					QuickSinConfiguration configuration;
					using (var stream = new StreamReader(filePath))
					{
						var serializer = new XmlSerializer(typeof(QuickSinConfiguration));
						configuration = (QuickSinConfiguration)serializer.Deserialize(stream);
					}
					// End times left at 0 in the file are set before anything is played.
					configuration.CorrectEndTimeValues();

					QuickSinConfiguration = configuration;
					MaterialFolder = folderPath;
					return new QuickSINConfigReadingInfo(QuickSINConfigReadingResult.Success, folderPath, filePath);
				}
			}
			catch (Exception exception)
			{
				return new QuickSINConfigReadingInfo(QuickSINConfigReadingResult.ExceptionEncountered, null, null, exception);
			}
		}
	}
}
