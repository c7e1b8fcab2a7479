/*
 * View model for a radio-button install property: a list of options with one selected, whose value
 * becomes the property's Value. When nothing has been chosen, the selection falls back to the
 * option whose value equals DefaultValue. The select command looks the option up by value in this
 * instance's Items.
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

    public class RadioPropertyVM : PropertyBaseVM, IRadioProperty
    {
        #region Fields

        private IList<Option> _items;
        private Option _selectedItem;

        #endregion

        #region Constructors

        public RadioPropertyVM()
        {
            EditorType = EditorType.RadioButton;
            SelectItemCommand = new RelayCommand<Option>(o =>
                                                         {
                                                             // Matching is by Value rather than by reference, so
                                                             // an Option from another list (for example, a
                                                             // clone's) selects the matching entry here. If
                                                             // nothing matches, the selection becomes null and
                                                             // the getter's default fallback applies again. A
                                                             // null parameter throws.
                                                             SelectedItem = Items.FirstOrDefault(e => e.Value == o.Value);
                                                         });
            _items = new ObservableCollection<Option>();
        }

        #endregion

        #region Properties

        public ICommand SelectItemCommand { get; }


        public Option SelectedItem
        {
            get
            {
                // The fallback is worked out on each read and is never stored.
                return _selectedItem ?? _items?.FirstOrDefault(i => i.Value == DefaultValue);
            }
            set
            {
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
                OnPropertyChanged(nameof(Value));
            }
        }

        public IList<Option> Items
        {
            get { return _items; }
            set
            {
                // The list is copied, so later changes to the source list are not seen here.
                _items = new ObservableCollection<Option>(value);
                if (_selectedItem == null || !_items.Contains(_selectedItem))
                {
                    // Once this runs with a non-empty list, _selectedItem is no longer null, so
                    // the DefaultValue fallback no longer applies. Example: setting Items to [A,
                    // B] with nothing selected picks A even when DefaultValue matches B. No change
                    // notification is raised.
                    _selectedItem = _items.FirstOrDefault();
                }
            }
        }

        public override string Value
        {
            get { return SelectedItem?.Value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compares base state plus the selected value; a missing selection compares as a null
        /// value.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is RadioPropertyVM))
            {
                return false;
            }

            RadioPropertyVM rpvmObj = (RadioPropertyVM)obj;
            return base.Equals(obj) &&
                   Value == rpvmObj.Value;
        }

        #region cloning

        protected RadioPropertyVM(RadioPropertyVM clone)
            : base(clone)
        {
            // Items must come first: its setter picks the first option, and the next line then
            // replaces that with the source's selection.
            Items = clone.Items;
            // Reading the getter copies the source's default fallback as an explicit selection.
            SelectedItem = clone.SelectedItem;
            SelectItemCommand = new RelayCommand<Option>(o =>
                                                         {
                                                             SelectedItem = Items.FirstOrDefault(e => e.Value == o.Value);
                                                         });

        }

        public override Object Clone()
        {
            return new RadioPropertyVM(this);
        }

        #endregion

        #endregion
    }
}
