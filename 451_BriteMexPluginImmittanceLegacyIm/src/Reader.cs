using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace BriteMex.Plugin.Immittance.LegacyImporter
{
	/// <summary>
	/// <para>A simple reader implementation.</para>
	/// </summary>
	public class Reader
	{
		XslCompiledTransform myStyleSheet;

		/// <summary>
		/// <para>Create an instance of Reader.</para>
		/// </summary>
		private Reader()
		{
			myStyleSheet = new XslCompiledTransform();

			// The stylesheet is compiled once per Reader and reused for every file.
			XmlReader styleSheetStream = CreateStyleSheet();
			myStyleSheet.Load(styleSheetStream);
		}

		// Convert text from resourece to stream. 
		XmlReader CreateStyleSheet()
		{
			string styleSheetText = Resource.LegacyMeasurementSettings;
			MemoryStream inputStream = new MemoryStream();
			// StreamWriter writes UTF-8 by default, which the XML reader detects from the stream.
			StreamWriter writer = new StreamWriter(inputStream);
			writer.Write(styleSheetText);
			writer.Flush();
			// Rewinds so the reader starts at the first byte written.
			inputStream.Position = 0;
			return new XmlTextReader(inputStream);
		}

		// A simple transform.
		void DoTransform(string inPath, string outPath)
		{
			FileInfo infileInfo = new FileInfo(inPath);

			// Checked here so a missing input raises FileNotFoundException carrying its path.
			if (!infileInfo.Exists)
				throw new FileNotFoundException("", inPath);

			// An existing output file is overwritten.
			myStyleSheet.Transform(inPath, outPath);
		}

		/// <summary>
		/// <para>Reads all legacy measurement settings to ODS.3 format </para>
		/// </summary>
		/// <param name="toPath">Output path of files.</param>
		/// <exception cref="FileNotFoundException">Invalid path.</exception>
		public static void ImportMeasurementSettings(string toPath)
		{
			Reader reader = new Reader();
			// Get a list on local settings file names.
			foreach (string s in FilenameCollection.GetLegacyMeasurement())
			{
				// Two inputs differing only in extension map to the same output and the later one
				// wins.
				string outPath = GetOutputMeasurementPath(toPath, s);
				// A failing file stops the loop, so later files are not converted.
				reader.DoTransform(s, outPath);
			}
		}

		/// <summary>
		/// <para>Reads all legacy local settings</para>
		/// </summary>
		/// <returns>ICollection of <see cref="ILocalSettingsElement"/></returns>
		public static ICollection<ILocalSettingsElement> ImportLocalSettings()
		{
			return LocalSettingsElementCollection.CreatLocalSettingsElements();
		}

		/// <summary>
		/// <para>Reads all legacy device settings</para>
		/// </summary>
		/// <returns>ICollection of <see cref="ILocalSettingsElement"/></returns>
		public static ICollection<ILocalSettingsElement> ImportDevices()
		{
			return LocalSettingsElementCollection.CreatLocalDeviceElements();
		}

		// Create output path name. 
		static string GetOutputMeasurementPath(string toPath, string s)
		{
			FileInfo f = new FileInfo(s);

			StringBuilder sb = new StringBuilder();
			sb.Append("ODSImp_");
			sb.Append(Path.GetFileNameWithoutExtension(s));
			sb.Append(".gnm");

			// For example, toPath C:\Out and input D:\Old\Tymp.xml give C:\Out\ODSImp_Tymp.gnm.
			return Path.Combine(toPath, sb.ToString());
		}
	}
}
