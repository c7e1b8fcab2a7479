/*
 * Base class for a designer row describing one installer property. It holds the editable metadata,
 * and Create copies that metadata into a new property view model, scoping the name and the
 * bracketed variables in the default to the package. Only EditorType and IsOverrideSelected raise
 * change notifications; the other setters update silently.
 */
using System;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration.Editors
{
    public abstract class EditorDesignerVM : ViewModelBase
    {
        private string _displayText;
        private string _default;
        private string _description;
        private string _defaultExample;
        private string _propertyName;
        private EditorType _editorType;
        private bool _isOverrideSelected;

        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Default
        {
            get { return _default; }
            set { _default = value; }
        }

        public string DefaultExample
        {
            get { return _defaultExample; }
            set { _defaultExample = value; }
        }

        /// <summary>
        /// Gets or sets the editor type.
        /// </summary>
        /// <value>
        /// The type of the editor.
        /// </value>
        public EditorType EditorType
        {
            get { return _editorType; }
            set
            {
                // Notifies only when the value actually changes, which avoids redundant binding
                // refreshes.
                if (_editorType != value)
                {
                    _editorType = value;
                    OnPropertyChanged("EditorType");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is override selected.
        /// </summary>
        public bool IsOverrideSelected
        {
            get { return _isOverrideSelected; }
            set
            {
                if (_isOverrideSelected != value)
                {
                    _isOverrideSelected = value;
                    OnPropertyChanged("IsOverrideSelected");
                }
            }
        }

        public string PackageId { get; set; }

        public abstract IPropertyBase GetProperty(string packageId);

        /// <summary>
        /// Uses the PackageId property rather than a parameter, so PackageId must be set before
        /// this is called. Otherwise ToUpper throws on null.
        /// </summary>
        protected T Create<T>() where T : PropertyBaseVM, new()
        {
            T vm = new T();
            vm.PackageId = PackageId;
            vm.Description = Description;
            vm.DisplayValue = DisplayText;
            vm.PropertyName = GetScopedPropertyName(PackageId, PropertyName);
            vm.DefaultValue = PrefixVariables(Default);
            return vm;
        }

        protected string GetScopedPropertyName(string packageId, string propertyName)
        {
            // The install switch keeps its name unchanged. For package "app", "TARGET" becomes
            // "APP_TARGET", while "INSTALL_APP" stays as it is.
            if (propertyName == "INSTALL_" + packageId.ToUpper())
                return propertyName;
            else
                return packageId.ToUpper() + '_' + propertyName;
        }

        protected string PrefixVariables(string values)
        {
            // Null or empty input returns null, not an empty string.
            if (string.IsNullOrEmpty(values)) return null;
            // Prefixes names inside square brackets that use upper-case letters, digits, '_' and
            // '.' and do not start with '_'. For package "app", "[INSTALLDIR]bin" becomes
            // "[APP_INSTALLDIR]bin".
            Regex r = new Regex("(?<=\\[)(?<varname>(?!_)[A-Z0-9_.]+)(?=])");
            return r.Replace(values, PackageId.ToUpper() + "_${varname}");
        }
    }
}
