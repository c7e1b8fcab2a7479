/*
 * Declares the global singleton service that creates a report document with a given multi-page
 * element coordinator and deletes one by id. The contract class holds its code contracts.
 */
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    [ContractClass(typeof(IReportDocumentServiceContract))]
    public interface IReportDocumentService : IGlobalSingletonDependency
    {
        IReportDocumentModel New(IMultiPageElementCoordinator multiPageCoordinator);
        /// <summary>
        /// Delete returns a document model as well.
        /// </summary>
        IReportDocumentModel Delete(ReportDocumentModelId reportId);
    }
}
