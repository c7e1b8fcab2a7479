/*
 * Holds the report document model open in this DI scope, with a Guid Id; SetReportDocument
 * replaces the model, and all users in the scope share the one instance.
 */
using System;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface ICurrentReportDocument : ISingletonInScopeDependency
    {
        Guid Id { get; }
        IReportDocumentModel ReportDocument { get; }
        void SetReportDocument(IReportDocumentModel report);
    }
}
