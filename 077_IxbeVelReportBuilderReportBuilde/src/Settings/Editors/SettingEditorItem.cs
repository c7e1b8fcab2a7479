using System;
using System.Xml.Serialization;
using NorsaVel.WpfMvvm;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    /// <summary>
    /// Bindable item for a single setting in a multi-item editor. T must be IComparable&lt;T&gt; so
    /// the value can be checked against MinValue and MaxValue.
    /// </summary>
    public class SettingEditorItem<T> :
        ViewModelBase where T : IComparable<T>
    {
        /// <summary>
        /// Only one handler is kept. A later registration replaces the earlier one instead of
        /// adding to it.
        /// </summary>
        private Action _propertyChangedHandler;

        /// <summary>
        /// False when the item was created without bounds, so no range check applies.
        /// </summary>
        private bool _hasRange = true;

        /// <summary>
        /// Parameterless constructor, needed for XML serialization. IsValid stays false until
        /// SettingValue is assigned a changed value.
        /// </summary>
        public SettingEditorItem()
        {
        }

        public SettingEditorItem(string settingKey, string settingName, T settingValue)
            : this(settingKey, settingName, settingValue, false)
        {
        }

        /// <summary>
        /// Min and max both default to default(T), and no range check is applied to the value.
        /// </summary>
        public SettingEditorItem(string settingKey, string settingName, T settingValue, bool isWysWygSetting)
            : this(settingKey, settingName, settingValue, isWysWygSetting, default(T), default(T))
        {
            _hasRange = false;
            UpdateIsValid();
        }

        public SettingEditorItem(string settingKey,
                                 string settingName,
                                 T settingValue,
                                 T minValue,
                                 T maxValue)
            : this(settingKey, settingName, settingValue, false, minValue, maxValue)
        {            
        }

        /// <summary>
        /// SettingValue is assigned through its setter, so a value that differs from the stored
        /// default marks the item IsAltered already during construction.
        /// </summary>
        public SettingEditorItem(string settingKey,
                                 string settingName,
                                 T settingValue,
                                 bool isWysWygSetting,
                                 T minValue, 
                                 T maxValue)            
        {
            SettingKey = settingKey;
            SettingName = settingName;
            SettingValue = settingValue;
            IsWysWygSetting = isWysWygSetting;
            MinValue = minValue;
            MaxValue = maxValue;
            // Run again after MinValue and MaxValue are set, because the setter's own check ran
            // while both bounds were still default(T).
            UpdateIsValid();
        }

        public string SettingKey { get; set; }

        public string SettingName { get; set; }

        /// <summary>
        /// Public setter with no notification. A serializer or UpdateIsAltered can reset it, for
        /// example after ApplyChanges.
        /// </summary>
        public bool IsAltered { get; set; }

        public T MinValue { get; set; }

        public T MaxValue { get; set; }

        /// <summary>
        /// Computed state and not persisted. After deserialization it is only refreshed when
        /// SettingValue changes.
        /// </summary>
        [XmlIgnore]
        public bool IsValid { get; private set; }

        public T SettingValue
        {
            get { return GetValue<T>(); }
            set
            {
                // SetValue returns false when the value does not change. In that case the altered
                // flag, validity and the handler are all left untouched.
                if (SetValue(value))
                {
                    IsAltered = true;
                    UpdateIsValid();

                    // Calls the single registered Action handler, separate from the
                    // INotifyPropertyChanged raised by SetValue.
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsWysWygSetting { get; set; }

        public void RegisterPropertyChangedHandler(Action handler)
        {
            _propertyChangedHandler = handler;
        }

        public void UpdateIsAltered(bool value)
        {
            IsAltered = value;
        }

        private void RaisePropertyChanged()
        {
            if (_propertyChangedHandler != null)
            {
                _propertyChangedHandler();
            }
        }

        /// <summary>
        /// Bounds are inclusive. For example, with min 1 and max 5, the values 1 and 5 are valid
        /// and 6 is not.
        /// </summary>
        private void UpdateIsValid()
        {
            // ReferenceEquals boxes value types, so for int or double this test is never true and
            // the range check runs whenever bounds were given. For a reference type such as
            // string, a null value counts as valid.
            IsValid = !_hasRange
                      || ReferenceEquals(SettingValue, default(T))
                      || (SettingValue.CompareTo(MinValue) >= 0 && SettingValue.CompareTo(MaxValue) <= 0);
        }
    }
}
