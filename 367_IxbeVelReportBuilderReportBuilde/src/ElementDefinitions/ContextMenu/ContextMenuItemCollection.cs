/*
 * Keeps an observable list of context menu items merged from every registered item collection.
 */
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ContextMenu
{
    public class ContextMenuItemCollection : ObservableCollection<IContextMenuItem>
    {
        private readonly List<ICollection<IContextMenuItem>> _addedLists = 
            new List<ICollection<IContextMenuItem>>();

        public void AddCollection(ICollection<IContextMenuItem> collection)
        {
            _addedLists.Add(collection);
            var toBeAdded = new List<IContextMenuItem>();
            toBeAdded.AddRange(_addedLists.SelectMany(x => x));

            // Each call rebuilds the whole list in registration order: Clear raises one reset,
            // then each item is added. Lists are kept by reference, so later changes to them
            // appear at the next rebuild, and a list registered twice appears twice.
            Clear();
            toBeAdded.ForEach(x => Add(x));
        }

        public void ClearCollection()
        {
            _addedLists.Clear();
            Clear();
        }
    }
}
