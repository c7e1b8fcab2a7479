/*
 * Wraps a single XmlSerializer that is chosen once, in the constructor. If the installed
 * pregenerated serializer assembly exists and no attribute overrides are given, that assembly
 * supplies the serializer. Otherwise one is built at runtime from the root type, the extra types
 * and any overrides. Every Serialize and Deserialize overload goes through this one instance. The
 * file overloads and the XmlTextReader overload lock on it, so concurrent callers of the same
 * object take turns. The time taken to create the serializer is logged.
 */
namespace BriteMex.Kernel.Logic.PluginManager
{
	#region Using
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;
	#endregion

    public class CachingSerializer
    {
        /// <summary>
        /// Assigned only in the constructor and used as the lock object by the file and reader
        /// overloads.
        /// </summary>
        private readonly XmlSerializer _xmlSerializer;
        /// <summary>
        /// File name of the pregenerated serializer assembly, looked up in
        /// InstalledInfo.BaseDirectory.
        /// </summary>
        public const string TypeCacheSerializer = "BriteMex.Kernel.TypeCache.XmlSerializers.dll";

		/// <summary>
		/// Create a serializer for the given types
		/// </summary>
		/// <rootType>Base-type</rootType>
		/// <extraTypes>Other types that must be serialized</extraTypes>
		internal CachingSerializer(Type rootType, Type[] extraTypes, XmlAttributeOverrides xmlAttributeOverrides)
        {
            HiPerfTimer pt = new HiPerfTimer();
            pt.Start();

			// The pregenerated assembly is tried only when xmlAttributeOverrides is null; whenever
			// overrides are given, the serializer is always built at runtime.
			string pregeneratedSerializerPathName = Path.Combine(InstalledInfo.BaseDirectory, TypeCacheSerializer);
            // Check if we have a pregenerated serializer for these types, if we do use it, it will be MUCH faster.
			if (File.Exists(pregeneratedSerializerPathName) && xmlAttributeOverrides == null)
            {
                try
                {
					OdsTrace.Instance.WriteVerbose("CachingSerializer says: Loading pregenerated serializer from " + pregeneratedSerializerPathName);
					Assembly ass = Assembly.LoadFrom(pregeneratedSerializerPathName);

                    // The class is created by its fixed full name, whatever rootType and
                    // extraTypes are; if the assembly has no such type, CreateInstance returns
                    // null and the fallback below builds a serializer.
                    this._xmlSerializer = (XmlSerializer)ass.CreateInstance("Microsoft.Xml.Serialization.GeneratedAssembly.ArrayOfDictionaryEntrySerializer");
                }
                catch (Exception ex)
                {
                    // A failure to load or instantiate is only logged, which leaves the field null
                    // so the fallback below still produces a serializer.
                    OdsTrace.Instance.WriteError(ex.Message + ex.StackTrace);
                }
            }
            if (_xmlSerializer == null)
            {
                if (xmlAttributeOverrides == null)
                {
                    // Reports that no pregenerated serializer was instantiated, then builds one by
                    // reflection from rootType and extraTypes.
                    OdsTrace.Instance.WriteErrorAndFail(@"CachingSerializer says: No pregenerated serializer instantiated. Try to run BriteMex.Kernel.BuildTypeCache");
                    this._xmlSerializer = new XmlSerializer(rootType, extraTypes);
                }
                else
                {
                    // Attribute overrides are in use, so the pregenerated serializer does not apply and no error is reported.
                    OdsTrace.Instance.WriteVerbose(@"CachingSerializer says: _xmlSerializer is null, but xmlAttributeOverrides is not null.");
                    // The two trailing nulls are the XmlRootAttribute and the default namespace,
                    // so both keep their defaults.
                    this._xmlSerializer = new XmlSerializer(rootType, xmlAttributeOverrides, extraTypes, null, null);
                }
            }

            pt.Stop();

            // Duration is scaled by 1000 and rounded by Convert.ToInt32, so 0.0123 logs as 12mS.
            OdsTrace.Instance.WriteInfo(string.Format("Creating serializer took {0}mS", Convert.ToInt32(pt.Duration * 1000)));
        }

        /// <summary>
        /// Deserialize from a stream
        /// </summary>
        private object Deserialize(Stream stream)
        {
            // Unlike the public file and reader overloads, this takes no lock.
            return _xmlSerializer.Deserialize(stream);
        }

        /// <summary>
        /// Serialize the given objects to a stream
        /// </summary>
        private void Serialize(Stream stream, object root)
        {
            _xmlSerializer.Serialize(stream, root);
        }

        public void Serialize(XmlWriter writer, object root)
        {
            // Takes no lock, unlike the file and reader overloads.
            _xmlSerializer.Serialize(writer, root);
        }

        private static void LogDictionaryEntries(DictionaryEntry[] entries)
        {
            OdsTrace.Instance.WriteVerbose("LogDictionaryEntries begins");
            for (int i = 0; i < entries.Length; i ++)
            {
                // A null key or value is logged as the text NULL, so ToString is never called on
                // null.
                string keyAsString = (entries[i].Key == null) ? "NULL" : entries[i].Key.ToString();
                OdsTrace.Instance.WriteVerbose("Key #" + i + ": " + keyAsString);

                string valueAsString = (entries[i].Value == null) ? "NULL" : entries[i].Value.ToString();
                OdsTrace.Instance.WriteVerbose("Value #" + i + ": " + valueAsString);
            }
            OdsTrace.Instance.WriteVerbose("LogDictionaryEntries ends");
        }

        public object Deserialize(XmlTextReader reader)
        {
            OdsTrace.Instance.WriteVerbose("CachingSerializer.Deserialize says hello");
            object returnValue;
            // The lock makes callers sharing this instance deserialize one at a time.
            lock (_xmlSerializer)
            {
                try
                {
                    OdsTrace.Instance.WriteVerbose("CachingSerializer.Deserialize says: I have locked _xmlSerializer");
                    returnValue = _xmlSerializer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    // Rethrown unchanged, so XML format errors reach the caller; the lock is
                    // released as the exception leaves the block.
                    throw;
                }
            }
            OdsTrace.Instance.WriteVerbose("CachingSerializer.Deserialize says goodbye");
            return returnValue;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file. Any exception here is caught: it is shown
        /// in a dialog and logged, so the caller is never told that the write failed.
        /// </summary>
        public void Serialize(string fileName, object root)
        {
            try
            {
                lock (_xmlSerializer)
                {
                    OdsTrace.Instance.WriteVerbose("CachingSerializer.Serialize says: I have locked _xmlSerializer");

                    using (Stream stream = new FileStream(fileName, FileMode.Create))
                    {
                        OdsTrace.Instance.WriteInfo(@"Serializing settingfile: " + fileName);
                        _xmlSerializer.Serialize(stream, root);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ex);
                string message = ex.Message;
                if (ex.InnerException != null)
                {
                    // Only one level of inner exception is appended, as in "outer message,
                    // InnerException: inner message".
                    message += @", InnerException: " + ex.InnerException.Message;
                }
                OdsTrace.Instance.WriteInfo("CachingSerializer says: Exception during serialization (write): " + message);
            }
            OdsTrace.Instance.WriteVerbose("CachingSerializer.Serialize says goodbye");
        }

        /// <summary>
        /// The file is opened read-only while the lock is held. A missing file raises
        /// FileNotFoundException, which is not caught here and goes to the caller.
        /// </summary>
        public object Deserialize(string fileName)
        {
            object returnValue;

            lock (_xmlSerializer)
            {
                OdsTrace.Instance.WriteVerbose("CachingSerializer.Deserialize says: I have locked _xmlSerializer");
                try
                {
                    using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        returnValue = _xmlSerializer.Deserialize(stream);
                    }
                }
                catch (InvalidOperationException)
                {
                    throw;
                }
            }

            OdsTrace.Instance.WriteVerbose("CachingSerializer.Deserialize says goodbye");
            return returnValue;
        }
    }
}
