/*
 * Describes a setting whose stored value is the string key of one entry from a fixed list, and
 * supplies the editor view model for it. EnumReportElementSettingDefinition only keeps the key,
 * labels, default, WYSIWYG flag and allowed entries. Each GetSettingEditor call builds a fresh
 * ReportElementEnumSettingViewModel and hands these over through its Initialize. Once
 * Initialize(IReportElementSettings) is called, the view model reads the stored key and makes the
 * matching entry its unaltered baseline. Edits to SelectedValue update IsAltered and IsValid, and
 * ApplyChanges writes the key back and re-reads it so the applied value becomes the new baseline.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.StringEnumSettingEditor
{
    /// <summary>
    ///     This is the model definition for a setting, that stores a string value representing an enumeration.
    ///     Each enum is represented by {key,value} and the Key is stored in the settings.
    ///     <para />
    ///     The Initialize method takes a list of well-defined value-pairs: (string key, string value).
    /// </summary>
    [RegisterType(typeof(IStringAsEnumSettingEditorDefinition))]
    public class EnumReportElementSettingDefinition : IStringAsEnumSettingEditorDefinition
    {
        private EnumSettingValueVO[] _validValues;
        private EnumSettingValueVO _defaultValue;
        private string _displayName;
        private string _description;
        private bool _isWysWygSetting;

        /// <summary>
        ///     The key used to store this setting in the settings.
        /// </summary>
        public string Key
        {
            get;
            private set;
        }

        /// <summary>
        /// Only stores its arguments and validates nothing; the validValues array is kept as passed
        /// and handed to every editor that GetSettingEditor builds later.
        /// </summary>
        public void Initialize(string key, string displayName, string description,
            EnumSettingValueVO defaultValue, bool isWysWygSetting, params EnumSettingValueVO[] validValues)
        {
            Key = key;
            _displayName = displayName;
            _description = description;
            _defaultValue = defaultValue;
            _validValues = validValues;
            _isWysWygSetting = isWysWygSetting;
        }

        /// <summary>
        /// Overload for settings that are not WYSIWYG settings: forwards with isWysWygSetting set
        /// to false.
        /// </summary>
        public void Initialize(string key, string displayName, string description,
            EnumSettingValueVO defaultValue, params EnumSettingValueVO[] validValues)
        {
            Initialize(key, displayName, description, defaultValue, false, validValues);
        }

        /// <summary>
        /// Returns a new view model on each call, so editors never share selection state; Key is
        /// read here, so Initialize must have run first or the editor gets a null key.
        /// </summary>
        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            var settingEditor = new ReportElementEnumSettingViewModel();
            settingEditor.Initialize(Key, _displayName, _description, _defaultValue, _isWysWygSetting, _validValues);
            return settingEditor;
        }
    }

    /// <summary>
    /// Implements the members below explicitly, with empty bodies, null strings and false flags; it
    /// carries no behaviour of its own.
    /// </summary>
    internal abstract class IReportElementEnumSettingViewModelContract : IReportElementEnumSettingViewModel
    {
        #region IReportElementEnumSettingViewModel Members

        void IReportElementEnumSettingViewModel.Initialize(string settingKey, string displayName, string description,
            EnumSettingValueVO defaultValue, params EnumSettingValueVO[] validValues) { }

        void IReportElementEnumSettingViewModel.Initialize(string settingKey, string displayName, string description,
            EnumSettingValueVO defaultValue, bool isWysWygSetting, params EnumSettingValueVO[] validValues) { }

        #endregion

        #region IReportElementSettingsEditorViewModel members

        string IReportElementSettingsEditorViewModel.DisplayName
        {
            get { return null; }
        }

        string IReportElementSettingsEditorViewModel.Description
        {
            get { return null; }
        }

        bool IReportElementSettingsEditorViewModel.IsAltered
        {
            get { return false; }
        }

        bool IReportElementSettingsEditorViewModel.IsValid
        {
            get { return false; }
        }

        void IReportElementSettingsEditorViewModel.Initialize(IReportElementSettings settings) { }

        void IReportElementSettingsEditorViewModel.ApplyChanges() { }

        #endregion
    }

    /// <summary>
    ///     The ViewModel implementation for the EnumReportElementSettingView.
    /// </summary>
    [RegisterTypeAttribute(typeof(IReportElementEnumSettingViewModel))]
    [RegisterResourceAttribute(@"Settings\StringEnumSettingEditor\Resources.xaml")]
    public class ReportElementEnumSettingViewModel : ViewModelBase, IReportElementEnumSettingViewModel, IHandleSettingUpdated
    {
        /// <summary>
        /// Backing list of allowed entries, exposed to the view only through the read-only Values
        /// wrapper, so entries can only be added inside this class.
        /// </summary>
        private readonly ObservableCollection<EnumSettingValueVO> _values;
        private IReportElementSettings _settings;
        private string _settingKey;
        /// <summary>
        /// Baseline for IsAltered: the entry selected at initialization or after the last read from
        /// the settings.
        /// </summary>
        private EnumSettingValueVO _unalteredValue;

        /// <summary>
        /// IsValid starts true before any entries exist and is recomputed once Initialize selects a
        /// value.
        /// </summary>
        public ReportElementEnumSettingViewModel()
        {
            IsValid = true;
            _values = new ObservableCollection<EnumSettingValueVO>();
            Values = new ReadOnlyObservableCollection<EnumSettingValueVO>(_values);
        }

        public string DisplayName
        {
            get
            {
                return GetValue<string>("DisplayName");
            }
            private set
            {
                SetValue("DisplayName", value);
            }
        }

        public string Description
        {
            get
            {
                return GetValue<string>("Description");
            }
            private set
            {
                SetValue("Description", value);
            }
        }

        public EnumSettingValueVO SelectedValue
        {
            get
            {
                return GetValue<EnumSettingValueVO>("SelectedValue");
            }
            set
            {
                // The flag update and the PropertyUpdatedEventHandler event follow only when
                // SetValue returns true; UpdateSelectedValue recomputes the flags itself for the
                // other case.
                if (SetValue("SelectedValue", value))
                {
                    UpdateIsAlteredAndValid();
                    RaisePropertyUpdatedEvent();
                }
            }
        }

        public ReadOnlyObservableCollection<EnumSettingValueVO> Values
        {
            get;
            private set;
        }

        /// <summary>
        ///     Determines if this setting has been altered from its initial value.
        /// </summary>
        public bool IsAltered
        {
            get
            {
                return GetValue<bool>("IsAltered");
            }
            private set { SetValue("IsAltered", value); }
        }

        /// <summary>
        ///     Determines if this setting has a valid value.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return GetValue<bool>("IsValid");
            }
            private set { SetValue("IsValid", value); }
        }

        /// <summary>
        ///     Determines if this Setting is a WysWyg Setting.
        /// </summary>
        public bool IsWysWygSetting
        {
            get
            {
                return GetValue<bool>("IsWysWygSetting");
            }
            private set { SetValue("IsWysWygSetting", value); }
        }

        public void Initialize(string settingKey, string displayName, string description,
            EnumSettingValueVO defaultValue, bool isWysWygSetting, params EnumSettingValueVO[] validValues)
        {
            _settingKey = settingKey;
            DisplayName = displayName;
            Description = description;
            IsWysWygSetting = isWysWygSetting;

            // Entries are appended in the given order, and the first one serves as the fallback
            // selection below.
            foreach (var validValue in validValues)
            {
                _values.Add(validValue);
            }

            // if the defaultValue is given, we set it as the initial value.
            // otherwise the first one is used.
            if (!string.IsNullOrEmpty(defaultValue.ValueKey))
            {
                // Looks the default up by ValueKey with ordinal string comparison. Example:
                // default key "B" with entries A, B, C selects B, while key "X" finds no match and
                // A is chosen.
                var defaultValueFromList = _values.FirstOrDefault(x => x.ValueKey == defaultValue.ValueKey);
                UpdateSelectedValue(defaultValueFromList.ValueKey != null
                    ? defaultValueFromList
                    : validValues.FirstOrDefault());
            }
            else
            {
                // When no default key is given, the first entry is selected, or the default
                // EnumSettingValueVO if validValues is empty.
                UpdateSelectedValue(validValues.FirstOrDefault());
            }
        }

        /// <summary>
        /// Raised whenever SelectedValue actually changes, which includes changes made by
        /// Initialize and by reading the settings, not only user edits.
        /// </summary>
        public event EventHandler PropertyUpdatedEventHandler;

        private void RaisePropertyUpdatedEvent()
        {
            if (PropertyUpdatedEventHandler != null)
            {
                PropertyUpdatedEventHandler(this, EventArgs.Empty);
            }
        }

        public void Initialize(string settingKey, string displayName, string description,
            EnumSettingValueVO defaultValue, params EnumSettingValueVO[] validValues)
        {
            Initialize(settingKey, displayName, description, defaultValue, false, validValues);
        }

        /// <summary>
        ///     Initialize the ViewModel with the settings.
        /// </summary>
        /// <param name="settings">A reference to the settings.</param>
        public void Initialize(IReportElementSettings settings)
        {
            // _settings must be set before ApplyChanges, which writes through it. SettingsUpdated
            // then replaces the default chosen by the first Initialize with the stored key, when
            // that key matches an entry.
            _settings = settings;
            SettingsUpdated();
        }

        /// <summary>
        ///     Persist the changes in the observed IReportElementSettings.
        /// </summary>
        public void ApplyChanges()
        {
            // only apply changes if the changes are valid and actually change something.
            if (IsValid && IsAltered)
            {
                // The key is written as a string setting under the setting key; when the entry
                // carries a Value object, that object is also written under the same key as a
                // complex XML setting.
                _settings.SetStringSetting(_settingKey, SelectedValue.ValueKey);
                if (SelectedValue.Value != null)
                {
                    _settings.SetComplexXmlSetting<object>(_settingKey, SelectedValue.Value);
                }

                // Re-reads the stored key so the applied entry becomes the new baseline and
                // IsAltered returns to false.
                SettingsUpdated();
            }
        }

        private void UpdateIsAlteredAndValid()
        {
            // IsAltered compares against the baseline with Equals. IsValid requires the selection
            // to be one of the entries, so a value set from outside the list is reported invalid
            // and ApplyChanges skips it.
            IsAltered = !_unalteredValue.Equals(SelectedValue);
            IsValid = _values.Contains(SelectedValue);
        }

        /// <summary>
        /// Reads the stored key and selects the matching entry as the new baseline. Example: a
        /// stored "C" with entries A, B, C selects C; a null or unknown key keeps the current
        /// selection but still makes it the baseline, so IsAltered becomes false.
        /// </summary>
        private void SettingsUpdated()
        {
            // settings has been persisted. save the current value as the unaltered value.
            string updatedValueKey = _settings.GetStringSetting(_settingKey);
            var storedValue = SelectedValue;
            if (updatedValueKey != null && _values.Any(x => x.ValueKey.Equals(updatedValueKey)))
            {
                storedValue = _values.First(x => x.ValueKey.Equals(updatedValueKey));
            }
            UpdateSelectedValue(storedValue);
        }

        private void UpdateSelectedValue(EnumSettingValueVO currentValue)
        {
            // The baseline is set before SelectedValue, so the setter's flag update already sees
            // the two as equal; the explicit call afterwards refreshes the flags even when the
            // setter reported no change.
            _unalteredValue = currentValue;
            SelectedValue = currentValue;
            UpdateIsAlteredAndValid();
        }
    }
}
