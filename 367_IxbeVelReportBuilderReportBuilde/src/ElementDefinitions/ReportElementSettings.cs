/*
 * Each setter replaces the flat value object with the one the matching VO call returns, while
 * nested setting sets live apart as their own wrapper instances. Initialize must run first: it
 * loads a value object and wraps its nested sets. ToValueObject then rebuilds the full object by
 * writing each wrapper's result back onto the flat settings. RemoveSetting and SetVersion rebuild
 * the flat part through Copy, which drops every nested set from it, so afterwards nested sets
 * exist only in the wrappers.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions
{
    /// <summary>
    /// Changeable settings of one element over its value object: editors, providers and
    /// migrators write here, and ToValueObject gives the result. Nested setting sets are wrapped
    /// the same way, so a change to a nested set shows in the parent's value object. A getter of
    /// a value type gives its default for a missing key.
    /// </summary>
    [RegisterType(typeof(IReportElementSettingsInternal))]
    public class ReportElementSettings : IReportElementSettingsInternal
    {
        /// <summary>
        /// Flat settings; the empty starting object stands only until Initialize replaces it.
        /// </summary>
        private ReportElementSettingsVO _settings = new ReportElementSettingsVO();
        /// <summary>
        /// Nested sets by key; an entry may be null when a null value object was stored, and
        /// ToValueObject writes that null back.
        /// </summary>
        private Dictionary<string, ReportElementSettings> _settingSets = new Dictionary<string, ReportElementSettings>();

        public string ElementType
        {
            get { return _settings.ElementType; }
        }

        public int SettingsVersion
        {
            get { return _settings.Version; }
        }

        public IEnumerable<KeyValuePair<string, IReportElementSettingsInternal>> SettingSets
        {
            // Yields the wrapper instances themselves, not copies, so edits made through them
            // reach this object's ToValueObject.
            get { return _settingSets.Select(x => new KeyValuePair<string, IReportElementSettingsInternal>(x.Key, x.Value)); }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            _settings = settings;
            // A fresh dictionary discards wrappers from any earlier Initialize, so nested sets
            // from a previous load never survive a reload.
            _settingSets = new Dictionary<string, ReportElementSettings>();
            foreach (var settingSet in settings.GetAllSettingsSet())
            {
                // Wrap calls Initialize on a new instance, so sets nested at any depth become
                // editable wrappers too.
                _settingSets[settingSet.Key] = Wrap(settingSet.Value);
            }
        }

        public void SetVersion(int version)
        {
            // Copy with no removed key keeps every flat setting and changes only the version:
            // SetVersion(3) on a version 2 object gives the same flat values at version 3, with
            // the nested sets left to _settingSets.
            _settings = Copy(version, null);
        }

        public ReportElementSettingsVO ToValueObject()
        {
            var result = _settings;
            foreach (var settingSet in _settingSets)
            {
                // Each key overwrites whatever nested set _settings still carries from Initialize.
                // For example, if wrapper "Header" was edited, result gets Header's rebuilt object
                // instead of the loaded one; a null wrapper is written as null.
                result = result.SetSettingsSet(settingSet.Key, settingSet.Value != null ? settingSet.Value.ToValueObject() : null);
            }
            return result;
        }

        public void SetBooleanSetting(string settingKey, bool value)
        {
            _settings = _settings.SetBooleanSetting(settingKey, value);
        }

        public bool GetBooleanSetting(string settingKey)
        {
            // GetValueOrDefault turns a missing key into false, so a stored false and an absent
            // key look the same to callers; the int and double getters behave alike with 0.
            return _settings.GetBooleanSetting(settingKey).GetValueOrDefault();
        }

        public void SetColorSetting(string settingKey, string value)
        {
            _settings = _settings.SetColorSetting(settingKey, value);
        }

        public string GetColorSetting(string settingKey)
        {
            return _settings.GetColorSetting(settingKey);
        }

        public void SetIntSetting(string settingKey, int value)
        {
            _settings = _settings.SetIntSetting(settingKey, value);
        }

        public int GetIntSetting(string settingKey)
        {
            return _settings.GetIntSetting(settingKey).GetValueOrDefault();
        }

        public void SetDoubleSetting(string settingKey, double value)
        {
            _settings = _settings.SetDoubleSetting(settingKey, value);
        }

        public double GetDoubleSetting(string settingKey)
        {
            return _settings.GetDoubleSetting(settingKey).GetValueOrDefault();
        }

        public void SetByteArraySetting(string settingKey, byte[] value)
        {
            _settings = _settings.SetByteArraySetting(settingKey, value);
        }

        public byte[] GetByteArraySetting(string settingKey)
        {
            return _settings.GetByteArraySetting(settingKey);
        }

        public void SetTranslatableSetting(string settingKey, string value)
        {
            _settings = _settings.SetTranslatableSetting(settingKey, value);
        }

        public string GetTranslatableSetting(string settingKey)
        {
            return _settings.GetTranslatableSetting(settingKey);
        }

        public void SetStringSetting(string settingKey, string value)
        {
            _settings = _settings.SetStringSetting(settingKey, value);
        }

        public string GetStringSetting(string settingKey)
        {
            return _settings.GetStringSetting(settingKey);
        }

        public void SetComplexXmlSetting<T>(string settingKey, T value)
        {
            _settings = _settings.SetComplexXmlSetting(settingKey, value);
        }

        public T GetComplexXmlSetting<T>(string settingKey)
        {
            return _settings.GetComplexXmlSetting<T>(settingKey);
        }

        public void SetSettingsSet(string settingKey, ReportElementSettingsVO value)
        {
            // The value object is wrapped rather than kept as is, so later edits through
            // SettingSets apply to it. An existing key is replaced, and null is stored as a null
            // entry.
            _settingSets[settingKey] = Wrap(value);
        }

        public ReportElementSettingsVO GetSettingsSet(string settingKey)
        {
            ReportElementSettings settingSet;
            // Null is returned both for a missing key and for a key stored as null. The caller
            // gets a built object, and changes to it take effect only when passed back through
            // SetSettingsSet.
            if (_settingSets.TryGetValue(settingKey, out settingSet) && settingSet != null)
            {
                return settingSet.ToValueObject();
            }
            return null;
        }

        /// <summary>
        /// Removes the key from every kind of setting and from the nested sets.
        /// </summary>
        public void RemoveSetting(string settingKey)
        {
            // Copy keeps the current version and filters the key out of every typed dictionary, so
            // removing "Width" clears it whether it was stored as int, double or string.
            _settings = Copy(_settings.Version, settingKey);
            _settingSets.Remove(settingKey);
        }

        private static ReportElementSettings Wrap(ReportElementSettingsVO settings)
        {
            // Null passes through, so a null nested set stays a null entry rather than an empty
            // wrapper.
            if (settings == null)
            {
                return null;
            }
            var wrapper = new ReportElementSettings();
            wrapper.Initialize(settings);
            return wrapper;
        }

        /// <summary>
        /// A copy of the flat settings with the given version, leaving out removedKey; nested sets
        /// are kept in _settingSets and added back by ToValueObject.
        /// </summary>
        private ReportElementSettingsVO Copy(int version, string removedKey)
        {
            // The nested-set dictionary is empty, so a set removed from _settingSets does not
            // linger in _settings.
            return new ReportElementSettingsVO(_settings.ElementType, version,
                Without(_settings.GetAllStringSettings(), removedKey),
                Without(_settings.GetAllTranslatableSettings(), removedKey),
                Without(_settings.GetAllIntSettings(), removedKey),
                Without(_settings.GetAllByteArraySettings(), removedKey),
                Without(_settings.GetAllDoubleSettings(), removedKey),
                Without(_settings.GetAllBooleanSettings(), removedKey),
                Without(_settings.GetAllColorSettings(), removedKey),
                new Dictionary<string, ReportElementSettingsVO>());
        }

        private static Dictionary<string, T> Without<T>(IEnumerable<KeyValuePair<string, T>> settings, string removedKey)
        {
            // With a null removedKey every entry is kept, which is what SetVersion relies on.
            return settings.Where(x => x.Key != removedKey).ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
