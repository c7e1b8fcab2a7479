/*
 * Abstract implementation of ICustomElementFileHandler whose explicit interface members do
 * nothing: reading returns null, saving has an empty body, and deleting and the existence check
 * return false. It is marked as a singleton-in-scope dependency but carries no RegisterType
 * attribute of its own.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    internal abstract class ICustomElementFileHandlerContract : ICustomElementFileHandler, ISingletonInScopeDependency
    {
        IEnumerable<string> ICustomElementFileHandler.GetCustomElements()
        {
            return null;
        }

        void ICustomElementFileHandler.SaveCustomElement(string filename, string xmlContent)
        {
        }

        bool ICustomElementFileHandler.DeleteCustomElement(string filename)
        { return false;
        }

        bool ICustomElementFileHandler.FileExists(string filename)
        { return false; }
    }
}
