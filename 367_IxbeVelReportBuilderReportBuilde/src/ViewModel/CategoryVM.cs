/*
 * Groups element definition view models under a fixed display name with a checkable flag; callers
 * change the group only through the add and remove methods, while outside code sees a read-only
 * wrapper over the same items.
 */
using System.Collections.ObjectModel;
using System.Windows;
using NorsaVel.WpfMvvm;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public class CategoryVM : ViewModelBase
    {
        public bool IsChecked
        {
            get
            {
                return GetValue<bool>("IsChecked");
            }
            set
            {
                SetValue("IsChecked", value);
            }
        }

        public string DisplayName { get; private set; }

        public ReadOnlyObservableCollection<ReportElementDefinitionViewModel> ElementDefinitionVMs { get; private set; }

        private readonly ObservableCollection<ReportElementDefinitionViewModel> _elementDefinitionVMs = new ObservableCollection<ReportElementDefinitionViewModel>();

        public CategoryVM(string displayName)
        {
            DisplayName = displayName;
            // The wrapper is built once over the private collection, so it reflects every later
            // Add or Remove and passes on its change notifications, while outside code cannot
            // modify the list directly.
            ElementDefinitionVMs = new ReadOnlyObservableCollection<ReportElementDefinitionViewModel>(_elementDefinitionVMs);
        }

        public void AddElementDefinitionVM(ReportElementDefinitionViewModel vm)
        {
            _elementDefinitionVMs.Add(vm);
        }

        /// <summary>
        /// Removing a view model that is not present does nothing; Add allows duplicates, and
        /// Remove drops only the first matching entry.
        /// </summary>
        public void RemoveElementDefinitionVM(ReportElementDefinitionViewModel vm)
        {
            _elementDefinitionVMs.Remove(vm);
        }
    }
}
