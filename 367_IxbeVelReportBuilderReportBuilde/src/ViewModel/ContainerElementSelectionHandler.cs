/*
 * Tracks a set of selected container elements plus one primary SelectedElement, and calls Select
 * or Deselect on an element only when its membership in the set really changes. Every public
 * member locks the same object. SetSelection calls DeselectAll, IsSelected, SelectElement and
 * DeselectElement while already holding that lock, which works because C# monitors are reentrant.
 * SetSelection toggles each given element rather than only adding it.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    [RegisterType(typeof(IContainerElementSelectionHandler))]
    public class ContainerElementSelectionHandler : IContainerElementSelectionHandler, ISingletonInScopeDependency
    {
        private readonly HashSet<ISelectableContainerElementViewModel> _selectedElements;

        private readonly object _lockObj;

        public IContainerElementViewModel SelectedElement
        {
            get;
            private set;
        }

        public ContainerElementSelectionHandler()
        {
            _lockObj = new object();
            _selectedElements = new HashSet<ISelectableContainerElementViewModel>();
        }

        public void DeselectAll()
        {
            lock (_lockObj)
            {
                // Iterates a copy, because removing from the set while enumerating the set itself
                // would throw.
                foreach (var element in _selectedElements.ToList())
                {
                    if (_selectedElements.Remove(element))
                    {
                        element.Deselect();
                    }
                }

                SelectedElement = null;
            }
        }

        public IEnumerable<IContainerElementViewModel> GetSelectedElements()
        {
            lock (_lockObj)
            {
                // Returns a snapshot array, so callers can enumerate it outside the lock without
                // seeing or disturbing later changes.
                return _selectedElements.ToArray();
            }
        }

        //If the element is already selected, it only becomes the SelectedElement
        public void SelectElement(ISelectableContainerElementViewModel element)
        {
            lock (_lockObj)
            {
                if (_selectedElements.Add(element))
                {
                    element.Select();
                }

                SelectedElement = element;
            }
        }

        //If the element is selected, it is removed from the selection
        public void DeselectElement(ISelectableContainerElementViewModel element)
        {
            lock (_lockObj)
            {
                if (_selectedElements.Remove(element))
                {
                    element.Deselect();
                }

                // When the primary is removed, the new primary is an arbitrary remaining member
                // because HashSet has no order, or null when the set is empty.
                if (Equals(SelectedElement, element))
                    SelectedElement = _selectedElements.FirstOrDefault();
            }
        }

        public bool IsSelected(ISelectableContainerElementViewModel element)
        {
            lock (_lockObj)
            {
                return _selectedElements.Contains(element);
            }
        }

        public void SetSelection(IEnumerable<ISelectableContainerElementViewModel> elements, bool clearSelection)
        {
            lock (_lockObj)
            {
                if (clearSelection)
                {
                    // DeselectAll also clears SelectedElement, so for a list without duplicates
                    // the primary afterwards is the last element in the list, or null for an empty
                    // list.
                    DeselectAll();
                }

                // Example: with A selected and clearSelection false, passing [A, B] deselects A
                // and selects B, leaving B as primary; passing [B, B] selects B and then deselects
                // it again.
                foreach (var element in elements)
                {
                    if (!IsSelected(element))
                    {
                        SelectElement(element);
                    }
                    else
                    {
                        DeselectElement(element);
                    }
                }
            }

        }
    }
}
