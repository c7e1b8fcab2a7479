/*
 * Holds copied report elements in a serializable form: one list of elements for each page, plus
 * one list of flow elements.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    using System;
    using System.Collections.Generic;
    using DomainModel.Command;

    [Serializable]
    public class ModelPayload
    {
        public List<List<ElementDescriptor>> ElementsInPages { get; private set; }
        public List<ElementDescriptor> ElementsInFlow { get; private set; }

        public ModelPayload()
        {
            ElementsInPages = new List<List<ElementDescriptor>>();
            ElementsInFlow = new List<ElementDescriptor>();
        }

        public void AddPage(List<ElementDescriptor> elementsInPage)
        {
            // Each page gets its own copy of the caller's list. Flow elements from every call are
            // appended to a single list.
            ElementsInPages.Add(new List<ElementDescriptor>(elementsInPage));
        }

        public void AddFlowElements(List<ElementDescriptor> elementsInFlow)
        {
            ElementsInFlow.AddRange(elementsInFlow);
        }
    }
}
