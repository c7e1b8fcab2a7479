/*
 * Builds a map, once in the static initializer, from converter attribute text to the exported type
 * that carries it. It does this by loading every BriteMex.Data.*.dll in this assembly's folder and
 * scanning the public types for ActionConverterAttribute. An assembly that throws
 * FileLoadException is logged and skipped; any other exception, including a duplicate key, escapes
 * the type initializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic
{
	/// <summary>
	/// Loads dynamically the converters.
	/// </summary>
	sealed partial class NoahDataTypeLoader
	{
		private const string converterAssembliesFilter = "BriteMex.Data.*.dll";

		private NoahDataTypeLoader()
			: base()
		{
		}

		private static IDictionary<string,System.Type> Load()
		{
			IDictionary<string,System.Type> result = new Dictionary<string,System.Type>();

			// Only the top directory of the folder is searched, not its subfolders.
			string [] converterAssembliesFileNames = Directory.GetFiles(converterAssembliesPath , converterAssembliesFilter);

			foreach (string converterAssemblyFileName in converterAssembliesFileNames)
			{
				try
				{
					OdsTrace.Instance.WriteVerbose("Loading " + converterAssemblyFileName + " BEGIN");

					using (OdsTrace.Instance.GetIndent())
					{
						Load(Assembly.LoadFrom(converterAssemblyFileName), result);
					}

					OdsTrace.Instance.WriteInfo("Loading " + converterAssemblyFileName + " END (SUCCESS)");
				}
				catch (FileLoadException fileLoadEx)
				{
					OdsTrace.Instance.WriteError("Loading " + converterAssemblyFileName + " END (FAIL) : " + fileLoadEx.Message);
				}
			}

			return result;
		}

		/// <summary>
		/// Adds the exported classes marked with <see cref="ActionConverterAttribute"/>, keyed by
		/// the attribute's text (data type, part, format, version, module).
		/// </summary>
		private static void Load(Assembly assembly, IDictionary<string, System.Type> dataTypeDictionary)
		{
			foreach (System.Type exportedType in assembly.GetExportedTypes())
			{
				// With inherit set to false, only attributes declared on the type itself count,
				// and a type with several attributes is registered once under each key.
				foreach (ActionConverterAttribute actionConverterAttribute in exportedType.GetCustomAttributes(typeof(ActionConverterAttribute), false))
				{
					string key = actionConverterAttribute.ToString();
					OdsTrace.Instance.WriteVerbose("Found " + key + " converter");
					// Add throws when the key already exists, so two converters with the same
					// attribute text abort the whole load.
					dataTypeDictionary.Add(key, exportedType);
				}
			}
		}

		/// <summary>
		/// This must stay above dataTypeDictionary because static fields initialize in textual
		/// order and Load reads this path; if it were placed below, the path would still be null
		/// when Load runs.
		/// </summary>
		private static string converterAssembliesPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		private static IDictionary<string, System.Type> dataTypeDictionary = Load();
	}
}
