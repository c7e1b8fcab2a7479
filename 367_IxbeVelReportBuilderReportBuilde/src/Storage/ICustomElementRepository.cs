/*
 * Declares a store of custom elements by id string: a Try lookup of one Element, every
 * CustomElement as a dictionary, adding an element, and deleting one by id and file name.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    public interface ICustomElementRepository : ISingletonInScopeDependency
    {
        bool TryGetElement(string elementId, out Element e);
        Dictionary<string, CustomElement> GetAllElements();
        void AddCustomElement(CustomElement element);
        void DeleteCustomElement(string elementId, string fileName);
    }
}
