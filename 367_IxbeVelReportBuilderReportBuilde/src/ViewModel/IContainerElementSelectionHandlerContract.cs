/*
 * Implements every IContainerElementSelectionHandler member explicitly, so each is reachable only
 * through an interface reference. The bodies do nothing and return only false or null, and the
 * class keeps no fields, so no call changes or records a selection.
 */
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Contract class to ensure the interface contract of <see cref="IContainerElementSelectionHandler"/>
    /// </summary>
    internal abstract class IContainerElementSelectionHandlerContract : IContainerElementSelectionHandler
    {
        #region IContainerElementSelectionHandler members

        void IContainerElementSelectionHandler.SelectElement(ISelectableContainerElementViewModel element)
        {
            
        }

        void IContainerElementSelectionHandler.DeselectElement(ISelectableContainerElementViewModel element)
        {
            
        }

        bool IContainerElementSelectionHandler.IsSelected(ISelectableContainerElementViewModel element)
        {
            // No selection is tracked, so every element reports as not selected.
            return false;
        }

        void IContainerElementSelectionHandler.DeselectAll()
        {
            
        }

        IContainerElementViewModel IContainerElementSelectionHandler.SelectedElement
        {
            get { return null; }
        }

        IEnumerable<IContainerElementViewModel> IContainerElementSelectionHandler.GetSelectedElements()
        {
            // Returns null rather than an empty sequence.
            return null;
        }

        /// <summary>
        /// Both the element list and the clearSelection flag are ignored, so the call has no effect
        /// whatever combination is passed.
        /// </summary>
        void IContainerElementSelectionHandler.SetSelection(IEnumerable<ISelectableContainerElementViewModel> elements, bool clearSelection)
        {

        }

        #endregion
    }
}
