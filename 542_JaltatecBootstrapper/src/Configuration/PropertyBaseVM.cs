/*
 * Base view model for one configurable property, holding its name, package, texts and two flags,
 * visibility and read-only. Each flag lives in three forms: a stored string that may be "true",
 * "false" or other text, an expression string used as a fallback, and a nullable bool. Initialize
 * maps the strings to the bools, and the bool setters write back into the strings. The string
 * setters never update the bools, so the bools reflect the strings only after Initialize runs.
 * Equality compares only the two bools, and Clone copies every member through a protected copy
 * constructor that subclasses chain to.
 */
using System;
using System.ComponentModel;
using System.Windows;



using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class PropertyBaseVM : ViewModelBase, IPropertyBase, ICloneable
    {
        #region Fields

        private string _defaultValue;
        private string _displayValue;
        private string _description;

        private string _isVisible;
        private bool? _isVisibleTrue;
        private string _isReadonly;
        private bool? _isReadonlyTrue;
        private string _isVisibleExpression;
        private string _isReadonlyExpression;

        #endregion

        protected PropertyBaseVM()
        {
            // Both defaults go into the backing fields. The getters' fallbacks therefore matter
            // only after a field is cleared to null, for example by setting the bool form to null;
            // IsVisible then reads back the expression, which starts as "true".
            IsReadonly = "false";
            IsVisible = "true";
            DisplayValue = DefaultValue = Description = string.Empty;
            IsVisibleExpression = IsVisible;
        }


        public override void Initialize()
         {
            // Any text other than exactly "true" or "false", such as "True" or an expression, maps
            // to null. Because the bool setter clears the string on null, that text is dropped
            // here, and IsVisible then returns IsVisibleExpression.
            IsVisibleTrue = IsVisible == "true" ? true : IsVisible == "false" ? false : (bool?) null;
            IsReadonlyTrue = IsReadonly == "true" ? true : IsReadonly == "false" ? false : (bool?) null;

        }

        public EditorType EditorType { get; set; }

        public string PropertyName { get; set; }

        public string DefaultValue { get { return _defaultValue; } set { _defaultValue = value; } }

        /// <summary>
        /// Nothing in this class assigns it, so Value is null unless a subclass overrides it.
        /// </summary>
        public virtual string Value { get; }

        public string DisplayValue { get { return _displayValue; } set { _displayValue = value; } }

        public string Description { get { return _description; } set { _description = value; } }

        public string PackageId { get; set; }

        // Visible

        public string IsVisible
        {
            get
            {
                return this._isVisible ?? this.IsVisibleExpression ?? "true";
            }
            set
            {
                if (_isVisible == value) return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public string IsVisibleExpression
        {
            get { return _isVisibleExpression; }
            set
            {
                if (this._isVisibleExpression == value)
                {
                    return;
                }

                this._isVisibleExpression = value;
                this.OnPropertyChanged("IsVisibleExpression");
                this.OnPropertyChanged("IsVisible");
            }
        }

        public bool? IsVisibleTrue
        {
            get { return _isVisibleTrue; }
            set
            {
                // The string is written before the equality check below. Setting the same bool
                // again still overwrites any other text in IsVisible, but raises no change notice.
                if (!value.HasValue)
                {
                    _isVisible = null;
                }

                if (value == true)
                {
                    _isVisible = "true";
                }

                if (value == false)
                {
                    _isVisible = "false";
                }

                if (_isVisibleTrue == value) return;
                _isVisibleTrue = value;
                OnPropertyChanged("IsVisibleTrue");
                OnPropertyChanged("IsVisible");
            }
        }

        // Readonly

        public string IsReadonly
        {
            get
            {
                return this._isReadonly ?? this.IsReadonlyExpression ?? "false";
            }
            set
            {
                if (_isReadonly == value) return;
                _isReadonly = value;
                OnPropertyChanged("IsReadonlyTrue");
                OnPropertyChanged("IsReadonly");
            }
        }

        public string IsReadonlyExpression
        {
            get { return _isReadonlyExpression; }
            set
            {
                if (this._isReadonlyExpression == value)
                {
                    return;
                }

                this._isReadonlyExpression = value;
                this.OnPropertyChanged("IsReadonlyExpression");
                this.OnPropertyChanged("IsReadonly");
            }
        }

        public bool? IsReadonlyTrue
        {
            get { return _isReadonlyTrue; }
            set
            {
                if (!value.HasValue)
                {
                    _isReadonly = null;
                }

                if (value == true)
                {
                    _isReadonly = "true";
                }

                if (value == false)
                {
                    _isReadonly = "false";
                }

                if (_isReadonlyTrue == value) return;
                _isReadonlyTrue = value;
                OnPropertyChanged("IsReadonlyTrue");
                OnPropertyChanged("IsReadonly");
            }
        }

        /// <summary>
        /// Two properties with different names or values still compare equal when both flags match.
        /// Before Initialize, both bools are null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is PropertyBaseVM)) return false;

            var prop = obj as PropertyBaseVM;
            return IsVisibleTrue == prop.IsVisibleTrue && IsReadonlyTrue == prop.IsReadonlyTrue;
        }

        protected PropertyBaseVM(PropertyBaseVM clone)
        {
            EditorType = clone.EditorType;
            PropertyName = clone.PropertyName;
            DefaultValue = clone.DefaultValue;
            DisplayValue = clone.DisplayValue;
            Description = clone.Description;
            PackageId = clone.PackageId;
            IsVisible = clone.IsVisible;
            IsVisibleExpression = clone.IsVisibleExpression;
            // The strings are copied before the bools, so these setters then rewrite the copied
            // strings to match. A null bool clears them, which makes the clone's IsVisible and
            // IsReadonly fall back to the copied expressions.
            IsVisibleTrue = clone.IsVisibleTrue;
            IsReadonly = clone.IsReadonly;
            IsReadonlyExpression = clone.IsReadonlyExpression;
            IsReadonlyTrue = clone.IsReadonlyTrue;
        }

        public virtual object Clone()
        {
            return new PropertyBaseVM(this);
        }
    }
}
