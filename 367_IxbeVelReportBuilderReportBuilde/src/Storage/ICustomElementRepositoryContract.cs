/*
 * Abstract ICustomElementRepository implementation whose explicit members return defaults:
 * TryGetElement reports not found with a null element, GetAllElements returns null rather than an
 * empty dictionary, and the add and delete methods do nothing and send no messenger events.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    internal abstract class ICustomElementRepositoryContract : ICustomElementRepository, ISingletonInScopeDependency
    {
        bool ICustomElementRepository.TryGetElement(string elementId, out Element e)
        {
            e = null;
            return false;
        }

        Dictionary<string, CustomElement> ICustomElementRepository.GetAllElements()
        {
            return null;
        }

        void ICustomElementRepository.AddCustomElement(CustomElement element)
        {
        }

        void ICustomElementRepository.DeleteCustomElement(string elementId, string fileName)
        {
        }
    }
}
