/*
 * Holds what a name dialog shows and returns: the caption, the typed text, whether it can be
 * edited, and a list of names to choose from.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NorvoVex.ViewModel
{
    /// <summary>
    /// A name typed or picked from a list, under a caption.
    /// </summary>
    public class NameDialogViewModel
    {
        public NameDialogViewModel()
        {
            List = new ObservableCollection<string>();
        }

        public string Text { get; set; }

        public string Caption { get; set; }

        public bool IsEditable { get; set; }

        public ObservableCollection<string> List { get; private set; }

        /// <summary>
        /// Refills the existing collection rather than replacing it, so a view bound to List sees
        /// the change without a property notification.
        /// </summary>
        public void UpdateList(IEnumerable<string> names)
        {
            List.Clear();
            foreach (var name in names)
            {
                List.Add(name);
            }
        }
    }
}
