using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;

namespace BriteMex.Plugin.Immittance.LegacyImporter
{
	/// <summary>
	/// <para>Collections of legacy measurement file names. </para>
	/// </summary>
	internal class FilenameCollection : List<string>
	{
		#region Methods

		/// <summary>
		/// <para>Get list of legacy measurement paths.</para>
		/// </summary>
		/// <returns>FilenameCollection.</returns>
		public static FilenameCollection GetLegacyMeasurement()
		{
			// A missing registry key yields an empty collection rather than an error, so callers
			// need not check for null.
			FilenameCollection filenames = new FilenameCollection();
			string path = filenames.LegacyMeasurementPath;

			if (path == null)
				return filenames;

			// Get list of .xml-file in path.
			DirectoryInfo directory = new DirectoryInfo(path);

			// Only .xml files directly in the configured folder are taken; subfolders are not
			// searched.
			foreach (FileInfo fileInfo in
				directory.GetFiles("*.xml", SearchOption.TopDirectoryOnly))
			{
				filenames.Add(fileInfo.FullName);
			}

			return filenames;
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// <para>Gets the legacy measurement path.</para>
		/// </summary>
		string LegacyMeasurementPath
		{
			get
			{
				// Read from LocalMachine, not the user hive, so every user shares one measurement
				// folder.
				RegistryKey key = Registry.LocalMachine.OpenSubKey(
					RootKeyNames.MeasurementSettings,
					RegistryKeyPermissionCheck.ReadSubTree);
				if (key == null)
					return (null);
				// A value of a non-string kind also yields null through the as cast.
				return (key.GetValue("Path") as string);
			}
		}

		#endregion
	}
}
