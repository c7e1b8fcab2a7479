/*
 * View model for a multiple-choice install property. Options are toggled in and out of a selected
 * list by the select command. Value joins the selected values with ";".
 */
using SolviVan;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Jaltatec.Bootstrapper.Configuration
{
    using Interfaces;

    public class SelectionPropertyVM : PropertyBaseVM, ISelectionProperty
    {
        #region Fields

        private IList<Option> _items;
        protected IList<Option> _selectedItems;

        #endregion
                            
        #region Constructors

        public SelectionPropertyVM()
        {
            SelectItemCommand = new RelayCommand<Option>(SelectionChanged);
            _items = new ObservableCollection<Option>();
            _selectedItems = new ObservableCollection<Option>();
        }

        #endregion

        #region Properties

        public ICommand SelectItemCommand { get; }

        /// <summary>
        /// The setter copies the given list, so the new collection is not tied to the caller's.
        /// </summary>
        public virtual IList<Option> SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                _selectedItems = new ObservableCollection<Option>(value);
                OnPropertyChanged(nameof(SelectedItems));
                OnPropertyChanged(nameof(Value));
            }
        }

        public IList<Option> Items
        {
            get { return _items; }
            set
            {
                _items = new ObservableCollection<Option>(value);
            }
        }

        public override string Value
        {
            // Example: selected values "de" and "en" give "de;en", and an empty or null selection
            // gives "".
            get { return String.Join(";", SelectedItems?.Select(s => s.Value).ToArray() ?? Enumerable.Empty<String>()); }
        }

        #endregion

        private void SelectionChanged(Option obj)
        {
            // Toggle: Contains and Remove use Option's own equality. Only the collection raises
            // change events here; no PropertyChanged is raised for Value.
            if (_selectedItems.Contains(obj))
            {
                _selectedItems.Remove(obj);
            }
            else
            {
                _selectedItems.Add(obj);
            }
        }

        #region cloning

        protected SelectionPropertyVM(SelectionPropertyVM clone)
            : base(clone)
        {
            Items = clone.Items;
            // Items and SelectedItems are both copied into new collections, so later toggles on
            // the clone leave the source unchanged. SelectedItems is virtual, so a subclass
            // override runs here during construction.
            SelectedItems = clone.SelectedItems;
            SelectItemCommand = new RelayCommand<Option>(SelectionChanged);
        }

        public override Object Clone()
        {
            return new SelectionPropertyVM(this);
        }

        #endregion
    }
}
