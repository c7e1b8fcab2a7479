/*
 * Immutable, serializable bag of an element's settings, grouped by value kind in private
 * dictionaries alongside an element type and version. Each Set method copies the affected
 * dictionary and writes the key. It then passes that copy, with the untouched dictionaries, to the
 * full constructor, which copies every dictionary again. The caller's instance therefore never
 * changes, and the new one owns its own dictionaries. Getters return null, or default(T) for
 * complex XML, when a key is absent. Complex objects are XML-serialized into the string dictionary
 * under a prefixed key, and byte arrays are cloned on the way in and out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    [Serializable]
    [DataContract]
    public class ReportElementSettingsVO
    {
        /// <summary>
        /// Carried unchanged into every instance a Set method returns; only the constructors choose
        /// it.
        /// </summary>
        [DataMember]
        public int Version { get; private set; }

        /// <summary>
        /// Also holds complex XML values, under keys that start with ComplexXmlPreFix.
        /// </summary>
        [DataMember]
        private readonly Dictionary<string, string> _stringSettings;

        [DataMember]
        private readonly Dictionary<string, string> _translatableSettings;

        [DataMember]
        private readonly Dictionary<string, int> _intSettings;

        [DataMember]
        private readonly Dictionary<string, double> _doubleSettings;

        [DataMember]
        private readonly Dictionary<string, bool> _boolSettings;

        [DataMember]
        private readonly Dictionary<string, string> _colorSettings;

        /// <summary>
        /// SetByteArraySetting and every getter clone the arrays, so no caller receives a stored
        /// array object. Instances derived from one another share the same arrays through the
        /// dictionary copies, but none of them is handed out uncloned.
        /// </summary>
        [DataMember]
        private readonly Dictionary<string, byte[]> _bytesSettings;

        /// <summary>
        /// Nested instances are stored by reference, not copied.
        /// </summary>
        [DataMember]
        private readonly Dictionary<string, ReportElementSettingsVO> _settingsSets;

        [DataMember]
        private readonly string _elementType;

        /// <summary>
        /// Prepended to the caller's key, so key Layout is stored as #COMPLEXXML#Layout. This keeps
        /// complex values apart from a plain string setting named Layout.
        /// </summary>
        private const string ComplexXmlPreFix = "#COMPLEXXML#";

        public string ElementType
        {
            get { return _elementType; }
        }

        /// <summary>
        /// Gives an empty element type, version 0 and empty dictionaries.
        /// </summary>
        public ReportElementSettingsVO() :
            this(string.Empty, 0)
        {
        }

        public ReportElementSettingsVO(string elementType, int version) : this(elementType, version,
            new Dictionary<string, string>(),
            new Dictionary<string, string>(),
            new Dictionary<string, int>(),
            new Dictionary<string, byte[]>(),
            new Dictionary<string, double>(),
            new Dictionary<string, bool>(),
            new Dictionary<string, string>(),
            new Dictionary<string, ReportElementSettingsVO>())
        {
        }

        /// <summary>
        /// Copies each argument into a new Dictionary with the default comparer. Keys are therefore
        /// compared case-sensitively, and later changes to the arguments do not reach this
        /// instance. A null argument makes the Dictionary constructor throw ArgumentNullException.
        /// </summary>
        public ReportElementSettingsVO(string elementType, int version, IDictionary<string, string> stringSettings, IDictionary<string, string> translatableSettings, IDictionary<string, int> intSettings, IDictionary<string, byte[]> bytesSettings, IDictionary<string, double> doubleSettings, IDictionary<string, bool> boolSetting, Dictionary<string, string> colorSettings, IDictionary<string, ReportElementSettingsVO> settingsSets)
        {
            Version = version;
            _elementType = elementType;
            _stringSettings = new Dictionary<string, string>(stringSettings);
            _translatableSettings = new Dictionary<string, string>(translatableSettings);
            _intSettings = new Dictionary<string, int>(intSettings);
            _bytesSettings = new Dictionary<string, byte[]>(bytesSettings);
            _doubleSettings = new Dictionary<string, double>(doubleSettings);
            _boolSettings = new Dictionary<string, bool>(boolSetting);
            _colorSettings = new Dictionary<string, string>(colorSettings);
            _settingsSets = new Dictionary<string, ReportElementSettingsVO>(settingsSets);
        }

        #region String

        /// <summary>
        /// A missing key leaves result null; a null key throws ArgumentNullException from the
        /// dictionary.
        /// </summary>
        public string GetStringSetting(string settingKey)
        {
            string result = null;
            _stringSettings.TryGetValue(settingKey, out result);

            return result;
        }

        /// <summary>
        /// An existing key is overwritten, so two calls with key Title keep only the second value.
        /// The returned instance must be kept, since this one is unchanged.
        /// </summary>
        public ReportElementSettingsVO SetStringSetting(string settingKey, string value)
        {
            var newDict = new Dictionary<string, string>(_stringSettings);
            newDict[settingKey] = value;

            return new ReportElementSettingsVO(ElementType, Version, newDict, _translatableSettings, _intSettings, _bytesSettings, _doubleSettings, _boolSettings, _colorSettings, _settingsSets);
        }

        /// <summary>
        /// Enumerates the stored dictionary itself, without copying, and includes complex XML
        /// entries under their prefixed keys.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetAllStringSettings()
        {
            return _stringSettings;
        }

        #endregion

        #region Translatable strings

        public string GetTranslatableSetting(string settingKey)
        {
            string result = null;
            _translatableSettings.TryGetValue(settingKey, out result);

            return result;
        }

        public ReportElementSettingsVO SetTranslatableSetting(string settingKey, string value)
        {
            var newDict = new Dictionary<string, string>(_translatableSettings);
            newDict[settingKey] = value;

            return new ReportElementSettingsVO(ElementType, Version, _stringSettings, newDict, _intSettings, _bytesSettings, _doubleSettings, _boolSettings, _colorSettings, _settingsSets);
        }

        public IEnumerable<KeyValuePair<string, string>> GetAllTranslatableSettings()
        {
            return _translatableSettings;
        }

        #endregion

        #region Int

        /// <summary>
        /// Returns int? so that an absent key (null) can be told apart from a stored 0.
        /// </summary>
        public int? GetIntSetting(string settingKey)
        {
            int result;

            if (_intSettings.TryGetValue(settingKey, out result))
            {
                return result;
            }

            return null;
        }

        public ReportElementSettingsVO SetIntSetting(string settingKey, int value)
        {
            var temp = new Dictionary<string, int>(_intSettings);
            temp[settingKey] = value;

            return new ReportElementSettingsVO(ElementType, Version, _stringSettings, _translatableSettings, temp, _bytesSettings, _doubleSettings, _boolSettings, _colorSettings, _settingsSets);
        }

        public IEnumerable<KeyValuePair<string, int>> GetAllIntSettings()
        {
            return _intSettings;
        }
        #endregion

        #region Bool

        /// <summary>
        /// Null means there is no entry; callers needing a fallback supply it themselves, for
        /// example GetBooleanSetting(k) ?? false.
        /// </summary>
        public bool? GetBooleanSetting(string settingKey)
        {
            bool result;

            if (_boolSettings.TryGetValue(settingKey, out result))
            {
                return result;
            }

            return null;
        }

        public ReportElementSettingsVO SetBooleanSetting(string settingKey, bool value)
        {
            var temp = new Dictionary<string, bool>(_boolSettings);
            temp[settingKey] = value;

            return new ReportElementSettingsVO(ElementType, Version, _stringSettings, _translatableSettings, _intSettings, _bytesSettings, _doubleSettings, temp, _colorSettings, _settingsSets);
        }

        public IEnumerable<KeyValuePair<string, bool>> GetAllBooleanSettings()
        {
            return _boolSettings;
        }
        #endregion

        #region Color

        /// <summary>
        /// Absent keys give null. Colors are kept in their own dictionary, separate from string
        /// settings with the same key.
        /// </summary>
        public string GetColorSetting(string settingKey)
        {
            string result;

            if (_colorSettings.TryGetValue(settingKey, out result))
            {
                return result;
            }

            return null;
        }

        public ReportElementSettingsVO SetColorSetting(string settingKey, string value)
        {
            var temp = new Dictionary<string, string>(_colorSettings);
            temp[settingKey] = value;

            return new ReportElementSettingsVO(ElementType, Version, _stringSettings, _translatableSettings, _intSettings, _bytesSettings, _doubleSettings, _boolSettings, temp, _settingsSets);
        }

        public IEnumerable<KeyValuePair<string, string>> GetAllColorSettings()
        {
            return _colorSettings;
        }

        #endregion

        #region Double

        /// <summary>
        /// Returns double? so a missing key yields null instead of 0.0.
        /// </summary>
        public double? GetDoubleSetting(string settingKey)
        {
            double result;

            if (_doubleSettings.TryGetValue(settingKey, out result))
            {
                return result;
            }

            return null;
        }

        public ReportElementSettingsVO SetDoubleSetting(string settingKey, double value)
        {
            var temp = new Dictionary<string, double>(_doubleSettings);
            temp[settingKey] = value;

            return new ReportElementSettingsVO(ElementType, Version, _stringSettings, _translatableSettings, _intSettings, _bytesSettings, temp, _boolSettings, _colorSettings, _settingsSets);
        }

        public IEnumerable<KeyValuePair<string, double>> GetAllDoubleSettings()
        {
            return _doubleSettings;
        }

        #endregion

        #region Byte arrays

        /// <summary>
        /// A stored null comes back as null; otherwise the caller gets a clone, so changing the
        /// returned bytes leaves the stored array intact.
        /// </summary>
        public byte[] GetByteArraySetting(string settingKey)
        {
            byte[] result;

            if (_bytesSettings.TryGetValue(settingKey, out result))
            {
                if (result == null)
                {
                    return null;
                }

                return result.Clone() as byte[];
            }

            return null;
        }

        public ReportElementSettingsVO SetByteArraySetting(string settingKey, byte[] value)
        {
            var temp = new Dictionary<string, byte[]>(_bytesSettings);
            // Clones the incoming array, so the caller's later writes to it do not alter the
            // stored value; null is stored as null.
            temp[settingKey] = value != null ? value.Clone() as byte[] : null;

            return new ReportElementSettingsVO(ElementType, Version, _stringSettings, _translatableSettings, _intSettings, temp, _doubleSettings, _boolSettings, _colorSettings, _settingsSets);
        }

        /// <summary>
        /// Deferred iterator: the cloning happens during enumeration, and each enumeration yields
        /// fresh copies.
        /// </summary>
        public IEnumerable<KeyValuePair<string, byte[]>> GetAllByteArraySettings()
        {
            foreach (var setting in _bytesSettings)
            {
                yield return new KeyValuePair<string, byte[]>(setting.Key, setting.Value != null ? setting.Value.Clone() as byte[] : null);
            }
        }

        #endregion

        #region Complex Xml

        /// <summary>
        /// Serializes before building the new instance, so a serialization exception propagates and
        /// no instance is returned.
        /// </summary>
        public ReportElementSettingsVO SetComplexXmlSetting<T>(string settingKey, T value)
        {
            settingKey = ComplexXmlPreFix + settingKey;
            var temp = new Dictionary<string, string>(_stringSettings);
            temp[settingKey] = Serialize(value);

            return new ReportElementSettingsVO(ElementType, Version, temp, _translatableSettings, _intSettings, _bytesSettings, _doubleSettings, _boolSettings, _colorSettings, _settingsSets);
        }

        /// <summary>
        /// A missing key returns default(T) without deserializing, while a stored empty string
        /// reaches Deserialize and throws ArgumentNullException. The text is read with an
        /// XmlSerializer built for the requested T.
        /// </summary>
        public T GetComplexXmlSetting<T>(string settingKey)
        {
            settingKey = ComplexXmlPreFix + settingKey;

            string result = null;
            _stringSettings.TryGetValue(settingKey, out result);

            if (result != null)
            {
                return Deserialize<T>(result);
            }

            return default(T);
        }

        /// <summary>
        /// Writes value as XML indented four spaces per level into a StringBuilder through an
        /// XmlWriter, then returns the text. The catch rethrows with throw;, which keeps the
        /// original stack trace.
        /// </summary>
        private static string Serialize<T>(T value)
        {
            try
            {
                var sb = new StringBuilder();
                var writer = new StringWriter(sb);
                var settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "    ";

                var serializer = new XmlSerializer(typeof(T));
                var xmlWriter = XmlWriter.Create(writer, settings);

                serializer.Serialize(xmlWriter, value);
                return sb.ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rejects null or empty text before building the serializer. The reader is disposed after
        /// Deserialize, and the result is cast to T.
        /// </summary>
        private static T Deserialize<T>(string xmlString)
        {
            if (string.IsNullOrEmpty(xmlString))
            {
                throw new System.ArgumentNullException("string to deserialize is null");
            }

            var typeAsXmlSerializer = new XmlSerializer(typeof(T));

            object deserialized = null;

            using (TextReader reader = new StringReader(xmlString))
            {
                deserialized = typeAsXmlSerializer.Deserialize(reader);
            }

            return (T)deserialized;
        }

        #endregion

        #region Nested settings

        /// <summary>
        /// Returns the stored dictionary without copying, so the nested instances are the same
        /// objects held here.
        /// </summary>
        public IEnumerable<KeyValuePair<string, ReportElementSettingsVO>> GetAllSettingsSet()
        {
            return _settingsSets;
        }

        /// <summary>
        /// Returns the stored nested instance itself, or null when the key is absent.
        /// </summary>
        public ReportElementSettingsVO GetSettingsSet(string settingKey)
        {
            ReportElementSettingsVO result;

            if (_settingsSets.TryGetValue(settingKey, out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Stores value exactly as given, null included, without copying the nested instance.
        /// </summary>
        public ReportElementSettingsVO SetSettingsSet(string settingKey, ReportElementSettingsVO value)
        {
            var temp = new Dictionary<string, ReportElementSettingsVO>(_settingsSets);
            temp[settingKey] = value;

            return new ReportElementSettingsVO(ElementType, Version, _stringSettings, _translatableSettings, _intSettings, _bytesSettings, _doubleSettings, _boolSettings, _colorSettings, temp);
        }

        #endregion
    }
}
