/*
 * Maps converter keys to the types that convert action payloads, and looks them up for a given
 * action. The map is built lazily on first access: every assembly in the install directory that
 * matches the filter is loaded, and its exported types carrying ActionConverterAttribute are
 * collected, keyed by the attribute's string form. The setter can replace the map. A lookup tries
 * the action's format extension and then each lower one down to 0. For public data with format 100
 * or more, it then tries a key without version and module before throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BriteMex.Data.Common;
using BriteMex.Diagnostics;
using BriteMex.Utility;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Logic.ActionSerializer
{
	public static class NoahDataTypeLoader
	{
		/// <summary>
		/// Assigning null makes the next read rebuild the map from the install directory.
		/// </summary>
		public static IDictionary<string, DataInfo> DataInfoDictionary
		{
			get
			{
				if (dataInfoDictionary == null)
					dataInfoDictionary = Load();
				return dataInfoDictionary;
			}

			set { dataInfoDictionary = value; }
		}

		/// <summary>
		/// Returns null for format extensions above 100. Otherwise it counts down: with FormatExt 3
		/// it tries versions 3, 2, 1 and 0 and returns the first key found. The Xml part tries only
		/// the exact version.
		/// </summary>
		static DataInfo FindHighestPossibleDataTypeVersion(ActionData actionData, NoahDataPart noahDataPart)
		{
			if (actionData.FormatExt > 100)
				return null;

			for (short dataTypeVersion = actionData.FormatExt; 0 <= dataTypeVersion; dataTypeVersion--)
			{
				string dataTypeString = new ActionConverterAttribute(
					actionData.ActionId.DataType,
					noahDataPart,
					actionData.Format,
					dataTypeVersion,
					actionData.ModuleId).ToString();
				if (DataInfoDictionary.ContainsKey(dataTypeString))
				{
					OdsTrace.Instance.WriteInfo("Using data converter " + dataTypeString);
					return DataInfoDictionary[dataTypeString];
				}

				if (noahDataPart == NoahDataPart.Xml)
					return null;
			}

			return null;
		}

		internal static DataInfo GetDataInfo(ActionData actionData, NoahDataPart noahDataPart)
		{
			DataInfo dataInfo = FindHighestPossibleDataTypeVersion(actionData, noahDataPart);
			if (dataInfo != null)
				return dataInfo;

			// Only the public part with format 100 or more gets the versionless fallback; any
			// other unmatched case returns null. If the fallback key is also missing, an
			// ArgumentException is thrown, which Bin2Object turns into null.
			if (noahDataPart != NoahDataPart.Public || actionData.Format < 100)
				return null;

			string dataTypeString = ActionConverterAttribute.ToString(actionData.ActionId.DataType, noahDataPart, actionData.Format);

			if (DataInfoDictionary.ContainsKey(dataTypeString))
			{
				OdsTrace.Instance.WriteInfo("Using data converter " + dataTypeString);
				return DataInfoDictionary[dataTypeString];
			}

			OdsTrace.Instance.WriteWarning("No data converter found for data type " + dataTypeString);
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringResource.NoConverterFormat, dataTypeString));
		}

		static IDictionary<string, DataInfo> Load()
		{
			return Load(ConverterAssembliesPath);
		}

		/// <summary>
		/// A failure loading any one assembly is logged and rethrown, so no partial map is
		/// returned.
		/// </summary>
		public static IDictionary<string, DataInfo> Load(string loadPath)
		{
			IDictionary<string, DataInfo> dataInfoDictionary = new Dictionary<string, DataInfo>();

			string[] beamConverterDLLFiles = Directory.GetFiles(loadPath, ConverterAssembliesFilter);
			OdsTrace.Instance.WriteVerbose("Loading files from " + loadPath);

			foreach (string file in beamConverterDLLFiles)
				try
				{
					OdsTrace.Instance.WriteVerbose("Loading " + file + " BEGIN");
					using (OdsTrace.Instance.GetIndent())
					{
						Assembly dataTypeAssembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
						Load(dataTypeAssembly, dataInfoDictionary);
					}
					OdsTrace.Instance.WriteInfo("Loading " + file + " END (SUCCESS)");
				}
				catch (Exception exception)
				{
					OdsTrace.Instance.WriteError("Loading " + file + " END (FAIL) : " + exception.Message);
					throw exception;
				}

			return dataInfoDictionary;
		}

		/// <summary>
		/// Find exported classes with the <see cref="ActionConverterAttribute"/>
		/// that describe the data type and add them to the DataTypeDictionary.
		/// </summary>
		static void Load(Assembly assembly, IDictionary<string, DataInfo> dataInfoDictionary)
		{
			foreach (Type exportedType in assembly.GetExportedTypes())
			{
				object[] attributes = null;
				try
				{
					attributes = exportedType.GetCustomAttributes(typeof(ActionConverterAttribute), false);
				}
				catch (Exception exception)
				{
					// Attribute read failures whose message mentions nunit skip that type; other
					// failures stop the loading.
					if (exception.Message.ToLower().Contains("nunit"))
						continue;

					throw exception;
				}
				foreach (ActionConverterAttribute actionConverterAttribute in attributes)
				{
					string key = actionConverterAttribute.ToString();
					OdsTrace.Instance.WriteVerbose("Found " + key + " converter");
					// Add throws on a key that is already present, so two converters with the same
					// attribute string make the load fail.
					dataInfoDictionary.Add(key, new DataInfo(exportedType, actionConverterAttribute.ContentType));
				}
			}
		}

		static readonly string ConverterAssembliesPath = InstalledInfo.BaseDirectory;
		const string ConverterAssembliesFilter = "BriteMex.Data.*.dll";
		static IDictionary<string, DataInfo> dataInfoDictionary = null;
	}
}
