/*
 * Abstract Code Contracts class bound to IReportDocumentService by the ContractClassFor attribute.
 * It is never instantiated itself, so its explicit interface methods return null only so that they
 * compile.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    [ContractClassFor(typeof(IReportDocumentService))]
    abstract class IReportDocumentServiceContract : IReportDocumentService,IGlobalSingletonDependency
    {
        IReportDocumentModel IReportDocumentService.New(IMultiPageElementCoordinator multiPageCoordinator)
        {
            return null;
        }

        /// <summary>
        /// Delete, like New, contains no Contract calls, so it adds no pre- or postconditions to
        /// the interface method.
        /// </summary>
        IReportDocumentModel IReportDocumentService.Delete(ReportDocumentModelId reportId)
        {
            return null;
        }

        
    }
}
