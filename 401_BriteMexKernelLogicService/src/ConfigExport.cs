/*
 * Packs a set of settings objects into one compressed archive and unpacks them again, rewriting
 * machine-specific folder prefixes into placeholder tokens so the settings can move between
 * computers. On export, each loaded object is cloned and its properties marked optional or
 * discardable are blanked or renamed through XmlSerializer overrides. The saved XML then has every
 * text and attribute value passed through a path-to-token transform, and a PathDictionary maps
 * each archive entry to its tokenized destination. On import, the tokens are resolved against
 * local folders and destination folders are created. Marked elements then either lose their marker
 * or are replaced by the matching element from the file already on disk. Both directions share the
 * static magicPaths table, whose first entry SetSharedFolder must fill in before any path
 * conversion.
 */
using NorsaVel.BinarySerializer;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace BriteMex.Kernel.Logic.Service
{
	public static class ConfigExport
	{
		/// <summary>
		/// Pairs of local folder and the token that stands for it in exported XML. Entries are
		/// tried in order and the first match wins, so the shared folder at index 0 takes priority.
		/// For example, a shared folder inside Documents yields "#SharedFolder#" rather than
		/// "#MyDocuments#". Until SetSharedFolder runs, Item1 of entry 0 is only placeholder text.
		/// </summary>
		private static Tuple<string, string>[] magicPaths =
		{
			Tuple.Create("Fill out this one on runtime", "#SharedFolder#"),
			Tuple.Create(InstalledInfo.BaseDirectory, "#ZalriVio InstallDir#"),
			Tuple.Create(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "#ApplicationData#"),
			Tuple.Create(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "#LocalApplicationData#"),
			Tuple.Create(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "#CommonApplicationData#"),
			Tuple.Create(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "#MyDocuments#") 
		};

		/// <summary>
		/// Index to the above magicPath array. Must point at array, ShardFolderPath at wath runtime changes, as it changes upon import. This is used to keep 
		/// index and looking magicPath string in synch.
		/// </summary>
		private const int sharedFolderIndex = 0;
		/// <summary>
		/// Archive entry holding the serialized PathDictionary; GetVersion also reads it straight
		/// from the archive.
		/// </summary>
		private const string DictionaryFile = "PathDictionary.xml";
		private const string ExportDebugInfoFile = "ExportDebugInfo.xml";
		/// <summary>
		/// Prefix added to the XML names of optional or discarded properties, e.g. "Port" is
		/// written as "_OptionalValue_Port"; import strips it or replaces the marked element.
		/// </summary>
		private static string OptionalValueTag = "_OptionalValue_";


		public static Version FirstVersionWithOptionalValues
		{
			get
			{
				// A new Version instance is built on every get.
				return new Version(4, 74, 0, 99);
			}
		}

		/// <summary>
		/// Writes one XML entry per item under a generated name, plus PathDictionary.xml and
		/// ExportDebugInfo.xml, into a temp folder, then compresses that folder into fileName. When
		/// exportOptionalValues is false, optional properties are reset before saving; discarded
		/// properties are always reset.
		/// </summary>
		public static void Export(
			string fileName,
			string sharedFolderPath,
			List<ExportElement> items,
			Version zalrivioVersion,
			bool exportOptionalValues)
		{
			// Redirect sharedfolder in the list of pre and postfixes
			SetSharedFolder(sharedFolderPath);

			// Fixed folder name under the system temp path, so two exports at once would use the
			// same folder.
			var tmpFolder = Path.Combine(Path.GetTempPath(), "ZalriVioExport");

			// Whatever an earlier, interrupted run left there goes first (files and folders).
			if (Directory.Exists(tmpFolder))
			{
				Directory.Delete(tmpFolder, true);
			}

			Directory.CreateDirectory(tmpFolder);

			// The shared folder path itself is stored with exclude set to true, so entry 0 is
			// skipped and the path is expressed through the install-directory or special-folder
			// tokens. Matching entry 0 would only map the folder onto itself.
			var pd = new PathDictionary(MakeRelativePathFunc(sharedFolderPath, true), zalrivioVersion);
			foreach (var item in items)
			{
				// Load and Clone come first, so blanking optional properties changes only the copy
				// and leaves the loaded object untouched. The cast throws InvalidCastException for
				// objects that do not implement ICloneable.
				var obj = item.Load();
				// Path.GetTempFileName creates a zero-byte file in the system temp folder; only
				// its file name is reused here, as a name for the entry inside tmpFolder.
				var tmpFileName = Path.Combine(tmpFolder, Path.GetFileName(Path.GetTempFileName()));
				var clone = (ICloneable)obj;
				obj = clone.Clone();
				// The overrides rename each marked property in the serialized XML; they must be
				// passed to Save together with the modified clone.
				var xmlOverrides = HandleOptionalProperties(obj, exportOptionalValues);
				item.Save(tmpFileName, obj, xmlOverrides);
				var tmpFile2Name = Path.Combine(tmpFolder, Path.GetFileName(Path.GetTempFileName()));
				using (Stream orgFile = new FileStream(tmpFileName, FileMode.Open, FileAccess.Read))
				using (Stream stream2 = new FileStream(tmpFile2Name, FileMode.Create, FileAccess.Write))
				{
					// The method group resolves to the one-argument overload, so every text node
					// and attribute value that begins with a known folder becomes token plus
					// relative path. Element names pass through unchanged.
					XmlTransform(orgFile, stream2, MakeRelativePathFunc);
				}
				// Only the transformed copy stays in tmpFolder and ends up in the archive.
				File.Delete(tmpFileName);

				// Here entry 0 is included. With the shared folder set to D:\Shared, a path
				// D:\Shared\a.settings becomes "#SharedFolder#" followed by
				// PathUtility.MakeRelative's result.
				var itemPath = MakeRelativePathFunc(item.Path);
				OdsTrace.Instance.WriteVerbose(String.Format("Settings file = '{0}', Relative Path = {1}", item.Path, itemPath));
				var itemValue = Path.GetFileName(tmpFile2Name);
				// Key is the entry name inside the archive and Value is the tokenized destination;
				// Import uses the pair the same way.
				pd.FileDictionary.Add(itemValue, itemPath);
			}

			// Serialize the path dictionary
			var xs = new XmlSerializer(typeof(PathDictionary));
			// Written into tmpFolder so it is packed together with the settings entries.
			var fs = new FileStream(Path.Combine(tmpFolder, DictionaryFile), FileMode.Create);
			xs.Serialize(fs, pd);
			fs.Close();


			var debugInfo = new ExportDebugInfo();
			// Records in the archive whether computer-specific optional values were included.
			debugInfo.ExportSettingsSpecificToThisComputer = exportOptionalValues;
			var debugInfoSerializer = new XmlSerializer(typeof(ExportDebugInfo));
			var debugInfoFileStream = new FileStream(Path.Combine(tmpFolder, ExportDebugInfoFile), FileMode.Create);
			debugInfoSerializer.Serialize(debugInfoFileStream, debugInfo);
			debugInfoFileStream.Close();

			// Delete the output file, if it already exists
			if (File.Exists(fileName))
			{
				File.Delete(fileName);
			}

			// Package all files in zip and delete the plainfiles
			var e = new CompressPackage(CompressPackage.ActionType.Compress, fileName, tmpFolder, null);
			// Compresses everything in tmpFolder into fileName; the plain files are removed once
			// packing is done.
			e.RunPackage();
			Directory.Delete(tmpFolder, true);
		}

		/// <summary>
		/// Reads only the dictionary entry from the archive. Any failure, such as a missing file, a
		/// missing entry, bad XML or a malformed version text, is traced and yields null, so
		/// callers must handle null.
		/// </summary>
		public static Version GetVersion(string fileName)
		{
			try
			{
				using (Stream fs = CompressPackage.UnCompressZipFile(fileName, DictionaryFile))
				{
					return ReadVersion(fs);
				}
			}
			catch (Exception ex)
			{
				OdsTrace.Instance.TraceException(ex);
				return null;
			}
		}

		/// <summary>
		/// Scans forward to the first node with the info element's name and parses its Version
		/// attribute. Returns null when the document does not start with an element or no such node
		/// exists. The Version constructor throws on malformed text, and GetVersion catches that.
		/// </summary>
		private static Version ReadVersion(Stream stream)
		{
			var tr = new XmlTextReader(stream);
			// With no resolver, external DTD or entity references are not fetched.
			tr.XmlResolver = null;
			if (tr.IsStartElement())
			{
				while (tr.Read())
				{
					if (tr.Name.Equals("ZalriVioInfo"))
					{
						tr.MoveToAttribute("Version");
						if (tr.ReadAttributeValue())
						{
							OdsTrace.Instance.WriteVerbose("Reading data version: " + tr.Value);
							return new Version(tr.Value);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The order matters: unpack, read the dictionary, resolve and create the shared folder,
		/// then set it. Next, every destination folder is checked before any file is written, so a
		/// folder failure aborts with nothing overwritten. With importOptionalValues false, marked
		/// elements take the values from the existing local file.
		/// </summary>
		public static void Import(string fileName, bool importOptionalValues)
		{
			var tmpFolder = Path.Combine(Path.GetTempPath(), "ZalriVioImport");

			// Whatever an earlier, interrupted run left there goes first (files and folders).
			if (Directory.Exists(tmpFolder))
			{
				Directory.Delete(tmpFolder, true);
			}

			Directory.CreateDirectory(tmpFolder);

			// Unpack all files from the zip into the import folder
			var e = new CompressPackage(CompressPackage.ActionType.UnCompress, fileName, null, tmpFolder);
			// Extracts every archive entry into tmpFolder, where the dictionary keys name the
			// extracted files.
			e.RunPackage();

			PathDictionary dictionary;
			var xsDict = new XmlSerializer(typeof(PathDictionary));
			var dictionaryFilename = Path.Combine(tmpFolder, DictionaryFile);
			using (Stream dictFile = new FileStream(dictionaryFilename, FileMode.Open)) 
			{
				dictionary = (PathDictionary)xsDict.Deserialize(dictFile);
			}

			// Resolved with entry 0 excluded, mirroring Export, because entry 0 still holds an old
			// value at this point. For example, "#MyDocuments#" plus a relative part resolves
			// under the local Documents folder.
			var sharedFolderPath = MakeAbsolutePathFunc(dictionary.SharedFolderPath, true);

			// EnsurePath has already shown a message; returning here leaves tmpFolder behind, and
			// the next run deletes it at the start.
			if (!EnsurePath(sharedFolderPath))
				return;

			/* How to hack magicPath for the above function:
			 * In this case, I need to insert a mapping between an invalid string and my preferedSettingsSharedFolder
			 * If imported path starts with this invalid string ..
			 */
			SetSharedFolder(sharedFolderPath);

			// From here on, "#SharedFolder#" tokens resolve under the local shared folder. This
			// first pass only validates or creates the destination directories.
			foreach (var item in dictionary.FileDictionary)
			{
				if (!EnsurePath(PathUtility.GetRootedDirectoryName(MakeAbsolutePathFunc(item.Value))))
					return;
			}

			foreach (var item in dictionary.FileDictionary)
			{
				Trace.WriteLine(string.Format("ItemValue = '{0}', AbsolutPath = {1}", item.Value, MakeAbsolutePathFunc(item.Value)));
				OdsTrace.Instance.WriteVerbose(String.Format("ItemValue = '{0}', AbsolutPath = {1}", item.Value, MakeAbsolutePathFunc(item.Value)));
				var settingsFile = MakeAbsolutePathFunc(item.Value);
				var temporaryFileName = item.Key;
				// Holds the XML with absolute paths; on the optional-values path it is rewritten
				// in place.
				using (Stream tmpStream = new MemoryStream())
				{
					XmlDocument xmlDoc = null;
					if (!importOptionalValues)
					{
						xmlDoc = ImportWithoutOptionalValues(tmpFolder, temporaryFileName, settingsFile, tmpStream);
					}
					else
					{
						InitializeTmpStream(tmpFolder, temporaryFileName, tmpStream);

						using (var srcStream = new MemoryStream())
						{
							// XmlTransform disposes its input stream through the StreamReader.
							// tmpStream is therefore copied into srcStream, which the transform
							// consumes, and tmpStream is reused only as output.
							tmpStream.CopyTo(srcStream);
							srcStream.Seek(0, SeekOrigin.Begin);
							// Truncating before rewriting keeps stale bytes from the longer
							// original from trailing the new XML.
							tmpStream.SetLength(0);
							// The second pass changes only element names, e.g.
							// "_OptionalValue_Port" becomes "Port", so the local serializer reads
							// the imported optional values.
							XmlTransform(srcStream, tmpStream, null, RemoveOptionalValueMarkFunc);
							tmpStream.Seek(0, SeekOrigin.Begin);
						}
					}

					// FileMode.Create truncates the existing settings file. On the merge path,
					// that file was already fully read into xmlDoc before this point, so the order
					// must stay.
					using (Stream dstStream = new FileStream(settingsFile, FileMode.Create, FileAccess.Write))
					{
						if (xmlDoc != null)
						{
							xmlDoc.Save(dstStream);
						}
						else
						{
							tmpStream.CopyTo(dstStream);
						}
					}
				}
			}

			// Delete all files in the import folder and the import folder itself
			Directory.Delete(tmpFolder, true);
		}

		/// <summary>
		/// Resolves tokens into tmpStream, then merges with the file currently at originalFile.
		/// </summary>
		internal static XmlDocument ImportWithoutOptionalValues(string tempFolder, string temporaryFileName, string originalFile, Stream tmpStream)
		{
			InitializeTmpStream(tempFolder, temporaryFileName, tmpStream);
			return GetImportWithoutOptionalValues(originalFile, tmpStream);
		}

		/// <summary>
		/// The source file is closed when XmlTransform disposes its reader; rewinding afterwards
		/// lets the next reader start from the first byte.
		/// </summary>
		internal static void InitializeTmpStream(string tempFolder, string temporaryFileName, Stream tmpStream)
		{
			using (Stream srcStream = new FileStream(Path.Combine(tempFolder, temporaryFileName), FileMode.Open, FileAccess.Read))
			{
				XmlTransform(srcStream, tmpStream, MakeAbsolutePathFunc);
			}
			tmpStream.Seek(0, SeekOrigin.Begin);
		}

		/// <summary>
		/// When the destination does not exist yet, the merge runs against no original, so every
		/// marked element is removed from the imported document.
		/// </summary>
		private static XmlDocument GetImportWithoutOptionalValues(string originalFile, Stream tmpStream)
		{
			XmlDocument xmlDoc;
			if (File.Exists(originalFile))
			{
				using (Stream orgFile = new FileStream(originalFile, FileMode.Open, FileAccess.Read))
				{
					xmlDoc = XmlMergeWithOriginalValues(orgFile, tmpStream);
				}
			}
			else
			{
				return XmlMergeWithOriginalValues(null, tmpStream);
			}
			return xmlDoc;
		}

		/// <summary>
		/// Creates the folder if it is missing. On failure it shows a message box whose second part
		/// depends on the exception type, then returns false.
		/// </summary>
		private static bool EnsurePath(string path)
		{
			if (!Directory.Exists(path))
			{
				try
				{
					// This allows eg. E: alone and also c:\aNonExisitingFolder. - Just needed some workout for paths
					Directory.CreateDirectory(path);
				}
				catch (Exception exc)
				{
					string part1 = String.Format(StringResources.CreateFolder, path);
					// The generic text with the exception message is the fallback when none of the
					// type tests below match.
					string part2 = StringResources.ErrorOccured + exc.Message;	// When all else fails, provide what we have for descriptive text
					if (exc is IOException)
						part2 = StringResources.FolderNotWritable;
					else if (exc is UnauthorizedAccessException)
						part2 = StringResources.InsufficientRights;
					else if (exc is DirectoryNotFoundException)
						part2 = StringResources.CreateFolder;
					System.Windows.Forms.MessageBox.Show(part1 + part2, StringResources.ImportFailed);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Replaces every occurrence of the marker, not just a leading one.
		/// </summary>
		private static string RemoveOptionalValueMarkFunc(string elementName)
		{
			return elementName.Replace(OptionalValueTag, string.Empty);
		}

		/// <summary>
		/// Only the local folder changes; the "#SharedFolder#" token stays, so the same exported
		/// text maps to a different local folder on each call.
		/// </summary>
		private static void SetSharedFolder(String sharedFolderPath)
		{ 
			magicPaths[0] = Tuple.Create(sharedFolderPath, magicPaths[0].Item2) ;
		}
		
		/// <summary>
		/// The single-argument form is what XmlTransform receives as its text transformer during
		/// export.
		/// </summary>
		private static string MakeRelativePathFunc(string inputString)
		{
			return MakeRelativePathFunc(inputString, false );
		}
		/// <summary>
		/// Prefix matching ignores case. The exclude flag covers only the first iteration, entry 0,
		/// because it is cleared after that entry is checked. Text that matches no folder is
		/// returned unchanged; for example, "Hej" stays "Hej".
		/// </summary>
		private static string MakeRelativePathFunc(string inputString, bool excludeSharedFolderPath)
		{
			var exclude = excludeSharedFolderPath;
			foreach (var item in magicPaths)
			{
				// A folder the system does not have (empty) would match every text.
				if (!exclude && !string.IsNullOrEmpty(item.Item1) && inputString.StartsWith(item.Item1, true, null))
				{
					// Standard relative answer will return below with the above SharedFolderPath
					// The relative path will contain information to compute the absolute path on import when the SharedFolderPath differs...
					var relativePath = PathUtility.MakeRelative(item.Item1, inputString);
					// Token and relative part are concatenated directly, so whatever separator
					// PathUtility.MakeRelative puts at the start is kept after the token.
					return item.Item2 + relativePath;
				}

				// As the sharedFolder is at postion index 0 (ensured by the SetSharedFolder), the 
				// one we will be looking for is the real match that fits runtime
				exclude = false;
			}

			try
			{
				// A rooted path that matched no folder would point at the exporting machine's
				// drive; it is only logged and still exported as is.
				if (Uri.IsWellFormedUriString(inputString, UriKind.RelativeOrAbsolute) && Path.IsPathRooted(inputString))
				{
					OdsTrace.Instance.WriteError("The path " + inputString + " Was exported with a rooted path"); 
				}
			}
			catch (ArgumentException)
			{
				// Path.IsPathRooted can throw ArgumentException for strings with invalid path
				// characters; such text is kept unchanged.
				OdsTrace.Instance.WriteWarning("String Containing Illegal Path characters: '" + inputString + "'");
			}
			return inputString;
		}

		private static string MakeAbsolutePathFunc(String inputString)
		{
			return MakeAbsolutePathFunc(inputString, false);
		}

		/// <summary>
		/// The inverse of MakeRelativePathFunc. A value starting with a token, in any case, has the
		/// token cut off, its text adjusted, and is then joined to that entry's local folder by
		/// PathUtility.MakeAbsolute. Tokens that are not at the start are left alone, and text
		/// without a token is returned unchanged.
		/// </summary>
		private static string MakeAbsolutePathFunc(string inputString, bool excludeSharedFolderPath)
		{
			var exclude = excludeSharedFolderPath;
			foreach (var item in magicPaths)
			{
				if (!exclude && inputString.StartsWith(item.Item2, true, null)) // case insensitive substring test
				{
					inputString = inputString.Substring(item.Item2.Length);
					// The old vendor folder name becomes "Jaltatec" (in any case). The rest keeps its
					// case: on a case-sensitive file system (Linux) a lower-cased path is another file.
					inputString = System.Text.RegularExpressions.Regex.Replace(inputString, "gn jaltatec", "Jaltatec", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					// With '/' as the separator, "#ApplicationData#\Foo\b.xml" becomes
					// "/Foo/b.xml" before joining.
					if (Path.DirectorySeparatorChar == '/')
					{
						// An export made on Windows names its folders with backslashes.
						inputString = inputString.Replace('\\', '/');
					}
					return PathUtility.MakeAbsolute(item.Item1, inputString);
				}

				// As the sharedFolder is at postion index 0 (ensured by the SetSharedFolder), the 
				// one we will be looking for is the real match that fits runtime
				exclude = false;
			}

			// The option that the path was not inside our magic array: In sharedFolder or installed kernel dir or AppData
			return inputString;
		}

		/// <summary>
		/// One overrides set collects the renames for every type found in the object graph; it is
		/// filled during the walk.
		/// </summary>
		private static XmlAttributeOverrides HandleOptionalProperties(object obj, bool exportOptionalValues)
		{
			var overrides = new XmlAttributeOverrides();
			HandleOptionalProperties(obj, exportOptionalValues, overrides);
			return overrides;
		}

		/// <summary>
		/// A depth-first walk. Collections are not inspected themselves; each element is visited
		/// instead. Every readable and writable property not marked XmlIgnore is either handled as
		/// optional or discarded, or its value is walked further. The same object is returned, so
		/// value-type copies can be written back by the caller.
		/// </summary>
		private static object HandleOptionalProperties(object obj, bool exportOptionalValues, XmlAttributeOverrides xmlOverrides)
		{
			if (obj is IEnumerable)
			{
				foreach (var obj2 in (IEnumerable)obj)
				{
					HandleOptionalProperties(obj2, exportOptionalValues, xmlOverrides);
				}
				return obj;
			}

			// Find Optional properties
			BindingFlags bindFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic;
			foreach (PropertyInfo pi in obj.GetType().GetProperties(bindFlags))
			{
				// Properties without a setter are skipped, since they can be neither reset nor
				// round-tripped by XmlSerializer.
				if (pi.CanRead && pi.CanWrite && !HasCustomAttribute<XmlIgnoreAttribute>(pi))
				{
					bool discardProperty = HasCustomAttribute<DiscardAtExportAttribute>(pi);

					if (HasCustomAttribute<OptionalAtExportAttribute>(pi) || discardProperty)
					{
						var overr = CreateOverrideAttribute(pi);

						if (!exportOptionalValues || discardProperty)
						{
							if (typeof(string).IsAssignableFrom(pi.PropertyType))
							{
								// Strings are reset to empty, because Activator.CreateInstance
								// cannot build a string.
								pi.SetValue(obj, string.Empty, null);
							}
							else
							{
								// Value types get their default value, e.g. int becomes 0;
								// reference types need a public parameterless constructor,
								// otherwise this throws.
								pi.SetValue(obj, Activator.CreateInstance(pi.PropertyType), null);
							}
							overr.XmlDefaultValue = null;
						}
						// XmlAttributeOverrides.Add rejects a second entry for the same type and
						// member, and a list can hold many objects of one type, so only the first
						// one adds the entry.
						if (xmlOverrides[obj.GetType(), pi.Name] == null)
							xmlOverrides.Add(obj.GetType(), pi.Name, overr);
					}
					else
					{
						var indexArgList = pi.GetIndexParameters();
						var indexArgCount = indexArgList.Length;
						if (indexArgCount > 0)
						{
							// The only supported index is for arrays with only one index of type int
							if (indexArgCount == 1 && indexArgList[0].ParameterType == typeof(Int32))
							{
								// Int-indexed properties are probed from 0 upward. With three
								// items, indexes 0, 1 and 2 are read; reading 3 throws
								// IndexOutOfRangeException, which reflection wraps, and that ends
								// the loop. Any other exception is rethrown.
								var indexArg = new object[1];
								var i = 0;
								while (true)
								{
									try
									{
										indexArg[0] = i++;
										HandleOptionalProperties(obj, pi, indexArg, exportOptionalValues, xmlOverrides);
									}
									catch (TargetInvocationException e)
									{
										// If the exception is IndexOutOfRange then just catch and proceed, else throw
										if (e.InnerException is IndexOutOfRangeException)
											break;
										else
											throw e;
									}
								}
							}
						}
						else
						{
							HandleOptionalProperties(obj, pi, null, exportOptionalValues, xmlOverrides);
						}
					}
				}
			}
			return obj;
		}


		/// <summary>
		/// An existing XmlAttribute, XmlElement or XmlArray attribute is reused, in that order, so
		/// the marked name keeps the member's form. Otherwise a default form is chosen by type. The
		/// string test must come before the IEnumerable test because string is itself IEnumerable
		/// and would otherwise be written as an array.
		/// </summary>
		private static XmlAttributes CreateOverrideAttribute(PropertyInfo pi)
		{
			XmlAttributes overr;
			
			var attrib = TryGetCustomAttribute<XmlAttributeAttribute>(pi);		
			if (attrib != null)
			{
				overr = CreateAttributeOverride(attrib);
			}
			else
			{
				var elemAttrib = TryGetCustomAttribute<XmlElementAttribute>(pi);
				if (elemAttrib != null)
				{
					overr = CreateAttributeOverride(elemAttrib);
				}
				else
				{
					var attrArray = TryGetCustomAttribute<XmlArrayAttribute>(pi);
					if (attrArray != null)
					{
						overr = CreateAttributeOverride(attrArray);
					}
					else if (typeof(string).IsAssignableFrom(pi.PropertyType))
					{
						overr = CreateAttributeOverride(new XmlElementAttribute(pi.Name));        // string    
					}
					else if (typeof(IEnumerable).IsAssignableFrom(pi.PropertyType))
					{
						overr = CreateAttributeOverride(new XmlArrayAttribute(pi.Name));        // Container    
					}
					else if (pi.PropertyType.IsArray)
					{
						overr = CreateAttributeOverride(new XmlArrayAttribute(pi.Name));        // Container   
					}
					else
					{
						overr = CreateAttributeOverride(new XmlElementAttribute(pi.Name));        // Regular members   
					}
				}
			}
			return overr;
		}

		/// <summary>
		/// An override replaces all of the member's serialization attributes, so only the name
		/// (with the marker added) and the namespace carry over.
		/// </summary>
		private static XmlAttributes CreateAttributeOverride(XmlArrayAttribute xmlArrayAttribute)
		{
			var xmlArray = new XmlArrayAttribute
			{
											   ElementName = CreateOptionalPropertyName(xmlArrayAttribute.ElementName),
						Namespace = xmlArrayAttribute.Namespace
			};

			var overr = new XmlAttributes
			{
				XmlArray = xmlArray
			};
			return overr;
		}

		/// <summary>
		/// Carries over name, namespace and Type; other settings on the original XmlElement
		/// attribute are not copied into the override.
		/// </summary>
		private static XmlAttributes CreateAttributeOverride(XmlElementAttribute elemAttrib)
		{
			var xmlArray = new XmlElementAttribute
			{
											  ElementName = CreateOptionalPropertyName(elemAttrib.ElementName),
						Namespace = elemAttrib.Namespace,
						Type = elemAttrib.Type
			};
			var overr = new XmlAttributes
			{
				XmlElements = {xmlArray}
			};
			return overr;
		}

		/// <summary>
		/// Attribute names get the marker too, e.g. "id" becomes "_OptionalValue_id".
		/// </summary>
		private static XmlAttributes CreateAttributeOverride(XmlAttributeAttribute attribAttrib)
		{
			var xmlArray = new XmlAttributeAttribute
			{
											   AttributeName = CreateOptionalPropertyName(attribAttrib.AttributeName),
						Namespace = attribAttrib.Namespace
			};

			var overr = new XmlAttributes
			{
				XmlAttribute = xmlArray
			};

			return overr;
		}

		private static T TryGetCustomAttribute<T>(PropertyInfo pi) where T : Attribute
		{
			// Inherited attributes count as well; when several are present, the first one returned
			// is used.
			var attrs = pi.GetCustomAttributes(typeof(T), true);
			return attrs.Length > 0 ? (T)attrs[0] : default(T);
		}

		private static bool HasCustomAttribute<T>(PropertyInfo pi) where T : Attribute
		{
			var attrs = pi.GetCustomAttributes(typeof(T), true);
			return attrs.Length > 0;
		}

		private static string CreateOptionalPropertyName(string name)
		{
			return OptionalValueTag + name;
		}

		/// <summary>
		/// Descends into non-null values that are neither strings nor primitives. A value type is
		/// read as a boxed copy, so the walked copy is stored back through the setter; without
		/// that, any reset inside a struct would be lost.
		/// </summary>
		private static void HandleOptionalProperties(object obj, PropertyInfo pi, object[] indexArg, bool exportOptionalValues, XmlAttributeOverrides xmlOverrides)
		{
			var val = pi.GetValue(obj, indexArg);
			if (val != null)
			{
				var valtype = val.GetType();
				if (!(val is string) && !valtype.IsPrimitive)
				{
					if (valtype.IsValueType)
					{
						// Recreate the ValueType value and set it to obj
						pi.SetValue(obj, HandleOptionalProperties(val, exportOptionalValues, xmlOverrides), indexArg);
					}
					else
					{
						HandleOptionalProperties(val, exportOptionalValues, xmlOverrides);
					}
					return;
				}
			}
		}


		#region XML Utilities

		/// <summary>
		/// Transform text in a xml-file by applying the function "transformer" to all text in the xml-file
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="writer"></param>
		/// <param name="transformer"></param>
		/// <param name="elementNameTransformer">Used to transform element Names such as the OptionalValue element details into clear element name minus the OptionalValue marking</param>
		private static void TransformNode(XmlReader reader, XmlWriter writer, Func<String, String> transformer, Func<String, String> elementNameTransformer)
		{
			// Copies exactly one node, the one the reader is currently on. Null transformers
			// become identity functions, so callers may pass null for either one.
			if (transformer == null)
			{
				transformer = NullTransformer;
			}

			if (elementNameTransformer == null)
			{
				elementNameTransformer = NullTransformer;
			}

			// Check arguments
			if (reader == null) throw new ArgumentNullException("reader");
			if (writer == null) throw new ArgumentNullException("writer");

			// Only element names and text or attribute values are transformed; CDATA, comments and
			// whitespace are copied verbatim, so paths inside CDATA keep their original form.
			switch (reader.NodeType)
			{
				// WriteAttributes moves the reader back to the element, which IsEmptyElement needs
				// to report correctly. An empty element has no EndElement node, so it must be
				// closed here.
				case XmlNodeType.Element:
					// Write the element starttag
					writer.WriteStartElement(
								  // Ensure that the prefix is written properly
								  reader.Prefix,

								  // Write the transformed element name
								  elementNameTransformer(reader.LocalName),

								  reader.NamespaceURI);

					// Copy the element's attributes to the element just created
					WriteAttributes(reader, writer, transformer);

					// If the original element was empty, close it
					if (reader.IsEmptyElement)
						writer.WriteEndElement();
					break;

				// Textual content
				case XmlNodeType.Text:
					// Write the text with the transformer function applied
					writer.WriteString(transformer(reader.Value));
					break;

				// Whitespace
				case XmlNodeType.Whitespace:
				case XmlNodeType.SignificantWhitespace:
					writer.WriteWhitespace(reader.Value);
					break;

				// CData
				case XmlNodeType.CDATA:
					writer.WriteCData(reader.Value);
					break;

				// Entity Reference e.g. &something;
				case XmlNodeType.EntityReference:
					writer.WriteEntityRef(reader.Name);
					break;

				// XML Declaration
				case XmlNodeType.ProcessingInstruction:
				case XmlNodeType.XmlDeclaration:
					// Passing the declaration as a processing instruction named "xml" makes the
					// writer emit it as the XML declaration.
					writer.WriteProcessingInstruction(reader.Name, reader.Value);
					break;

				// DocType Directive
				case XmlNodeType.DocumentType:
					writer.WriteDocType(
									 reader.Name,
									 reader.GetAttribute("PUBLIC"),
									 reader.GetAttribute("SYSTEM"),
									 reader.Value);
					break;

				// Comment
				case XmlNodeType.Comment:
					writer.WriteComment(reader.Value);
					break;

				// End of an element
				case XmlNodeType.EndElement:
					// The writer closes whatever element it opened, so start tags with renamed
					// elements stay matched without passing the name again.
					writer.WriteFullEndElement();
					break;
			}
		}

		private static string NullTransformer(string input)
		{
			return input;
		}

		/// <summary>
		/// Attribute names are copied as they are; only their values go through the transformer.
		/// </summary>
		private static void WriteAttributes(XmlReader reader, XmlWriter writer, Func<String, String> textTransformer)
		{
			var n = reader.AttributeCount;
			for (var i = 0; i < n; i++)
			{
				reader.MoveToAttribute(i);
				writer.WriteAttributeString(
										// Ensure we write the correct attribute prefix
										reader.Prefix,

										// Write the attribute name
										reader.LocalName,

										// Ensure we write the correct namespace
										reader.NamespaceURI,

										// Write the transformed text
										textTransformer(reader.Value));
			}

			// Always return the element back from the attributes
			reader.MoveToElement();
		}

		/// <summary>
		/// Transform all text in a xml-stream with given transformation function (all text, not xml elements)
		/// </summary>
		/// <param name="inputStream"></param>
		/// <param name="outputStream"></param>
		/// <param name="transformer"></param>
		private static void XmlTransform(Stream inputStream, Stream outputStream, Func<String, String> transformer, Func<String, String> elementNameTransformer = null)
		{
			// Reads the whole input and writes it out again node by node, indented, in the
			// encoding detected from the input. On UnauthorizedAccessException the user may retry
			// (OK) or give up (Cancel). Cancel ends without further output.
			bool isDone = false;
			while (!isDone)
			{
				try
				{
					using (var sr = new StreamReader(inputStream, true)) // Set detectEncodingFromByteOrderMarks to true - just to be on the save side.. this do not change the encoding in this case?
					using (var reader = XmlReader.Create(sr))
					{
						// The first Read pulls bytes through the StreamReader, so CurrentEncoding
						// reflects any byte order mark only after it. An input with no nodes
						// produces no output at all.
						if (reader.Read())
						{
							var encoding = sr.CurrentEncoding;

							// The StreamWriter is not disposed, so outputStream stays open for the
							// caller to rewind and reuse.
							var sw = new StreamWriter(outputStream, encoding);
							var settings = new XmlWriterSettings
							{
								Indent = true
							};
							using (var writer = XmlWriter.Create(sw, settings))
							{
								do
								{
									TransformNode(reader, writer, transformer, elementNameTransformer);
								}
								while (reader.Read());
							}
						}
					}
					isDone = true;
				}
				catch (UnauthorizedAccessException e)
				{
					Trace.TraceWarning(String.Format("Unauthorized Exception. Message = {0}", e.Message));

					if (ExceptionHandler.ShowWarningDialog(String.Format(StringResources.FileIsWriteProtected, outputStream), System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
					{
						isDone = true;
					}
				}
			}
		}

		/// <summary>
		/// Loads and merges two xml documents. The result is the newStream Xml document with the original values embedded in new document.
		/// </summary>
		/// <param name="orgStream"></param>
		/// <param name="newStream"></param>
		/// <returns>xmlDocument containing orginal file</returns>
		internal static XmlDocument XmlMergeWithOriginalValues(Stream orgStream, Stream newStream)
		{
			// Returns the imported document with each marked element replaced by a deep copy of
			// the matching original element, or removed when there is no match. A null orgStream
			// therefore removes all marked elements.
			var isDone = false;
			while (!isDone)
			{
				// Read the original stream into an xml document
				XmlDocument orgDocument=null;
				if (orgStream != null)
				{
					orgDocument = new XmlDocument();
					orgDocument.XmlResolver = null;
					orgDocument.Load(orgStream);
				}

				var newDocument = new XmlDocument();
				newDocument.XmlResolver = null;
				newDocument.Load(newStream);

				var replaceOrders = new List<ReplaceOrder>();
				// Replacements are first collected and then applied, because changing a node's
				// children while foreach is walking them would disturb the walk.
				FindNodesToBeReplacedByOriginals(newDocument, orgDocument, newDocument, replaceOrders);

				ExecuteReplaceOrders(replaceOrders);

				isDone = true;
				return newDocument;
			}
			return null;
		}

		/// <summary>
		/// A deferred edit of one child under Parent; a null NewChild means the old child is
		/// removed.
		/// </summary>
		internal class ReplaceOrder
		{
			internal ReplaceOrder(XmlNode parent, XmlNode oldChild, XmlNode newChild)
			{
				this.Parent = parent;
				this.OldChild = oldChild;
				this.NewChild = newChild;
			}

			internal XmlNode Parent { get; private set; }
			internal XmlNode OldChild { get; private set; }
			internal XmlNode NewChild { get; private set; }

			public override string ToString()
			{
				return Parent.Name + " / " + OldChild.Name;
			}
		}

		/// <summary>
		/// Marked nodes are not descended into, because their whole subtree is replaced, so a
		/// marker can only occur on the last element of any path FindOrgElement receives.
		/// </summary>
		private static void FindNodesToBeReplacedByOriginals(XmlNode newNode, XmlDocument orgDocument, XmlDocument newDocument, List<ReplaceOrder> replaceOrders)
		{
			// Go through the xml and find optional values that has been marked as such
			foreach (XmlNode node in newNode)
			{
				if (node.Name.Contains(OptionalValueTag))
				{
					// Find correct node in org document - Matching 
					var orgElement = FindOrgElement(orgDocument, node);
					// Recusivly find it in the org file
					if (orgElement != null)
					{
						// Nodes from the original document must be imported before they can be
						// inserted into newDocument; the copy carries the unmarked original name.
						var copiedChild = newDocument.ImportNode(orgElement, true);
						var order = new ReplaceOrder(node.ParentNode, node, copiedChild);
						replaceOrders.Add(order);
					}
					else
					{
						// We could not find it in the org file. It was probably newly added.
						// Remove node in new doc
						replaceOrders.Add(new ReplaceOrder(node.ParentNode, node, null));
					}
				}
				else
				{
					FindNodesToBeReplacedByOriginals(node, orgDocument, newDocument, replaceOrders);
				}
			}
		}

		private static void ExecuteReplaceOrders(List<ReplaceOrder> replaceOrders)
		{
			foreach (var order in replaceOrders)
			{
				if (order.NewChild != null)
				{
					// Each order targets a distinct marked node, so the edits do not depend on one
					// another's order.
					order.Parent.ReplaceChild(order.NewChild, order.OldChild);
				}
				else
				{
					order.Parent.RemoveChild(order.OldChild);
				}
			}
		}

		/// <summary>
		/// Builds the chain of ancestors from the document down to newNode and matches it level by
		/// level in the original document.
		/// </summary>
		private static XmlElement FindOrgElement(XmlDocument orgDocument, XmlNode newNode)
		{
			var newElementPath = new List<XmlNode>();
			XmlNode currentNode = newNode;
			// Create path
			do
			{
				newElementPath.Add(currentNode);
				currentNode = currentNode.ParentNode;
			} while (currentNode != null);

			// Remove the page node
			newElementPath.Reverse();
			// After Reverse the first entry is the XmlDocument itself, which is not an XmlElement;
			// removing it is what keeps the Cast from throwing.
			newElementPath.RemoveAt(0);
			var elements = newElementPath.Cast<XmlElement>();
			var newElementPathCast = elements.ToList();
			return FindOrgElement(newElementPathCast, orgDocument);
		}

		/// <summary>
		/// Each call consumes one path step below orgNode, matching child elements by name only, so
		/// the first child with that name wins. A miss at any level becomes null, and the later
		/// calls keep returning null.
		/// </summary>
		private static XmlElement FindOrgElement(List<XmlElement> newElementPath, XmlNode orgNode)
		{
			// Navigate through the path
			var newElement = newElementPath[0];
			var orgElements = GetXmlElements(orgNode);
			XmlElement foundOrgElement = null;

			// A path such as ArrayOfDictionaryEntry / DictionaryEntry / Value / _OptionalValue_X
			// matches the original entry by its Key text, not by position. It continues below that
			// entry's Value element, after dropping three steps, so the path must have at least
			// three.
			if (newElement.Name == "ArrayOfDictionaryEntry")
			{
				// Dictionaries are serialized to ArrayOfDictionaryEntry -> DictionaryEntry -> Key, Value
				// Find the DictionaryEntry that corresponds to our Key.
				foundOrgElement = FindDictionaryEntry(newElementPath[1], orgElements);
				if (foundOrgElement == null)
					return foundOrgElement;
				newElementPath = RemoveArrayOfDictionary(newElementPath);

			}
			else
			{
				// take into account, we might have new optionals added in the last element, and they will not have a match 
				// ( nctual exapmple on ShearWave.settings and ASC.settings and ASSR.settings (Theese were exported in 2019 precisely due to OT-4342.) 
				if (newElementPath.Count == 1)
				{
					// Worked case: the path Settings/_OptionalValue_Port first matches Settings by
					// exact name; at this last step the marker is stripped and "Port" is found, so
					// <Port>8080</Port> from the local file is returned.
					foundOrgElement = FindElementByName(newElement.Name.Replace(OptionalValueTag, String.Empty), orgElements);
				}
				else
				{
					foundOrgElement = FindElementByName(newElement.Name, orgElements);
				}

				newElementPath.RemoveAt(0);
			}

			// When found match in org document, loop through the remaining of the new 
			// xml element to be replaced with the org element
			if (newElementPath.Count > 0)
			{
				foundOrgElement = FindOrgElement(newElementPath, foundOrgElement);
			}
			return foundOrgElement;
		}

		/// <summary>
		/// Removes the array, entry and value steps, changing the caller's list in place.
		/// </summary>
		private static List<XmlElement> RemoveArrayOfDictionary(List<XmlElement> elementPath)
		{
			elementPath.RemoveAt(0);
			elementPath.RemoveAt(0);
			elementPath.RemoveAt(0);

			return elementPath;
		}

		private static XmlElement FindDictionaryEntry(XmlElement newDictionaryElement, List<XmlElement> elements)
		{
			if (newDictionaryElement != null)
			{
				// Returns the Value element of the original entry whose Key text equals the new
				// entry's key.
				var dictElements = GetXmlElements(FindElementByName("ArrayOfDictionaryEntry", elements));
				var newKey = GetKey(newDictionaryElement);

				foreach (var oldEntry in dictElements)
				{
					if (oldEntry.Name == "DictionaryEntry")
					{
						if (GetKey(oldEntry) == newKey)
							return GetValue(oldEntry);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// An exact, case-sensitive name comparison; a null list is treated as empty.
		/// </summary>
		private static XmlElement FindElementByName(string elementName, List<XmlElement> elements)
		{
			if (elements != null)
			{
				foreach (XmlElement element in elements)
				{
					if (element.Name == elementName)
					{
						return element;
					}
				}
			}
			return null;
		}

		private static XmlElement GetValue(XmlElement kevValuePairElement)
		{
			if (kevValuePairElement != null)
			{
				foreach (var e in GetXmlElements(kevValuePairElement))
				{
					if (e.Name == "Value")
						return e;
				}
			}
			return null;
		}

		private static string GetKey(XmlElement kevValuePairElement)
		{
			if (kevValuePairElement != null)
			{
				foreach (var e in GetXmlElements(kevValuePairElement))
				{
					if (e.Name == "Key")
						return GetText(e);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first plain text child; CDATA and whitespace nodes are not XmlText and are
		/// skipped.
		/// </summary>
		private static string GetText(XmlElement xmlElement)
		{
			if (xmlElement != null)
			{
				foreach (var obj in xmlElement.ChildNodes)
				{
					if (obj is XmlText)
						return ((XmlText)obj).Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Only element children are kept; text, comments and whitespace are dropped. A null node
		/// gives an empty list.
		/// </summary>
		private static List<XmlElement> GetXmlElements(XmlNode existingNode)
		{
			var list = new List<XmlElement>();
			if (existingNode != null)
			{
				foreach (var obj in existingNode.ChildNodes)
				{
					if (obj is XmlElement)
						list.Add((XmlElement)obj);
				}
			}
			return list;
		}
		#endregion

		#region Private helper functions
		/// <summary>
		/// Returns str unchanged when PathUtility.MakeRelative does not change it; otherwise it
		/// prefixes the relative part with a fixed install-path label.
		/// </summary>
		private static string MakeRelative(string str)
		{
			var relative = PathUtility.MakeRelative(InstalledInfo.BaseDirectory, str);
			if(str.Equals(relative))
				return str;
			return string.Format("<ZalriVio InstallPath>{0}", relative);
		}
		#endregion

		#region Test Classes
		private class ClassA
		{
#pragma warning disable 414
			/// <summary>
			/// Static fields are initialized before any instance field initializer runs, so str1
			/// below already sees this path.
			/// </summary>
			internal static String SharedFolderPath = @"C:\my shared folder\";
			private string str1 = SharedFolderPath + "all my sharings";

			public string Str1
			{
				get { return str1; }
				set { str1 = value; }
			}
			private string str2 = "Snart Weekend ....";

			public string Str2
			{
				get { return str2; }
				set { str2 = value; }
			}

			public int Int1 { get; set; }
		}

		private class ClassB
		{
			#pragma warning disable 414
			private string str1 = InstalledInfo.BaseDirectory + @"\kong kurt";

			public string Str1
			{
				get { return str1; }
				set { str1 = value; }
			}
			private string str2 = "hmm.. mandag igen";

			public string Str2
			{
				get { return str2; }
				set { str2 = value; }
			}
			
			public int Int1 { get; set; }

			/// <summary>
			/// The property returns a copy of the struct, which is the case where
			/// HandleOptionalProperties writes the walked value back through the setter.
			/// </summary>
			private StructA struct1 = new StructA(1);
			public StructA Struct1
			{
				get { return struct1; }
				set { struct1 = value; }
			}
		}

		private struct StructA
		{
			#pragma warning disable 414
			private string str1;
			private string str2;
			private ClassA cls1;
			
			public StructA(int i)
			{
				// A struct constructor must assign every field, including the hidden field behind
				// int1; assigning default first satisfies that before the explicit assignments.
				this = default(StructA);
				str1 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Reporting\Misc";
				str2 = @"Hej Alle sammen";
				cls1 = new ClassA();
			}
			
			public string Str1
			{
				get { return str1; }
				set { str1 = value; }
			}
			public string Str2
			{
				get { return str2; }
				set { str2 = value; }
			}
			public ClassA Cls1
			{
				get { return cls1; }
				set { cls1 = value; }
			}
			public int int1 { get; set; }
		} 
		#endregion
	}
}
