/*
 * Drop-down property view model that picks one Option from Items and exposes that option's Value
 * as its own string Value. Until a choice is made, SelectedItem falls back to the first item whose
 * Value equals DefaultValue. Value is an empty string when neither exists. Setting the selection
 * notifies both SelectedItem and Value. Equality adds a reference comparison of the selected
 * options to the base comparison.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class ComboboxPropertyVM : PropertyBaseVM, IComboboxProperty
    {
        #region Fields

        private Option _selectedItem;

        #endregion

        public ComboboxPropertyVM()
        {
            Items = new ObservableCollection<Option>();
            EditorType = EditorType.Enum; 
        }

        public Option SelectedItem
        {
            get { return _selectedItem ?? Items.FirstOrDefault(o => o.Value == DefaultValue); }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("Value");
            }
        }

        public IList<Option> Items { get; set; }

        public override string Value => SelectedItem?.Value ?? "";

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ComboboxPropertyVM)) return false;

            var prop = obj as ComboboxPropertyVM;
            return base.Equals(obj) && SelectedItem == prop.SelectedItem;
        }

        protected ComboboxPropertyVM(ComboboxPropertyVM clone) : base(clone)
        {
            // The clone shares the same Items list object with its source rather than a copy of
            // it.
            Items = clone.Items;
            SelectedItem = clone.SelectedItem;
        }

        public override object Clone()
        {
            return new ComboboxPropertyVM(this);
        }
    }
}
