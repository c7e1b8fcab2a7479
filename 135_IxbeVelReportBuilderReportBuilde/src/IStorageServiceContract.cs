/*
 * Abstract IStorageService implementation without a ContractClassFor attribute: TryLoad and
 * TrySave return false, FileName is null, and the other methods have empty bodies.
 */
using System;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    internal abstract class IStorageServiceContract : IStorageService
    {
        bool IStorageService.TryLoad(out string outputXml)
        {
            outputXml = null;
            return false;
        }

        /// <summary>
        /// Explicit, so calls go through IStorageService and use that interface's forceSaveAs
        /// default.
        /// </summary>
        bool IStorageService.TrySave(Func<string, string> saveReportCallback, bool forceSaveAs)
        {
            return false;
        }

        public void SetReportMetadataOnLoad(string reportMetadata)
        {
        }

        public void SetFileNameOnLoad(string fileName)
        {
        }

        public void Reset()
        {

        }

        public string FileName
        {
            get { return null; }
        }
    }
}
