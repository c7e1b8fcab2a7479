/*
 * Declares custom element file access: listing the elements, saving XML content under a file name,
 * deleting one with a bool result, and checking whether a file exists.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    public interface ICustomElementFileHandler : ISingletonInScopeDependency
    {
        IEnumerable<string> GetCustomElements();
        void SaveCustomElement(string filename, string xmlContent);
        bool DeleteCustomElement(string filename);
        bool FileExists(string filename);
    }
}
