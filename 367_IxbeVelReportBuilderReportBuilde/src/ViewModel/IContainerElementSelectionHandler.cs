/*
 * Tracks which container elements are selected, with one shared instance per DI scope so every
 * view in that scope sees the same selection. Methods take selectable elements, but the selection
 * is handed back as plain container view models.
 */
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface IContainerElementSelectionHandler : ISingletonInScopeDependency
    {
        void SelectElement(ISelectableContainerElementViewModel element);
        void DeselectElement(ISelectableContainerElementViewModel element);
        bool IsSelected(ISelectableContainerElementViewModel element);
        void DeselectAll();
        IContainerElementViewModel SelectedElement { get; }
        IEnumerable<IContainerElementViewModel> GetSelectedElements();
        /// <summary>
        /// Sets the selection for many elements in one call; clearSelection is passed through with
        /// them.
        /// </summary>
        void SetSelection(IEnumerable<ISelectableContainerElementViewModel> elements, bool clearSelection);
    }
}
