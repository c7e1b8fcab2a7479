/*
 * Check-box property view model whose string Value is "true" or "false", derived from IsSelected.
 * Setting IsSelected raises change notices for both IsSelected and Value so bindings refresh.
 * Equality adds the selection to the base comparison, and Clone copies through a protected copy
 * constructor.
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
    public class CheckMarkPropertyVM : PropertyBaseVM, ICheckMarkProperty
    {
        #region Fields

        private bool? _isSelected;

        #endregion

        public CheckMarkPropertyVM()
        {
            EditorType = EditorType.CheckBox;
        }

        public bool IsSelected
        {
            get
            {
                // Until a choice is set, the default counts as selected only when it is exactly
                // the lowercase "true", so "True" yields false.
                if (_isSelected == null) return DefaultValue == "true";
                return (bool)_isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("Value");
            }
        }

        public string Expression { get; set; }

        public override string Value => !IsSelected ? "false" : "true";

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is CheckMarkPropertyVM)) return false;

            var prop = obj as CheckMarkPropertyVM;
            return base.Equals(obj) && IsSelected == prop.IsSelected;
        }

        protected CheckMarkPropertyVM(CheckMarkPropertyVM clone) : base(clone)
        {
            // Copies the resolved value, so the clone holds an explicit choice even where the
            // source still used its default.
            IsSelected = clone.IsSelected;
            Expression = clone.Expression;
        }

        public override object Clone()
        {
            return new CheckMarkPropertyVM(this);
        }
    }
}
