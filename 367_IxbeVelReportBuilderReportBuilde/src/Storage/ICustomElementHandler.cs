/*
 * Declares custom element handling. Elements are loaded within a transaction onto a page at x and
 * y, optionally into the flow. A set of elements is saved by id, one element is looked up, and
 * sub-element or custom element settings are migrated to a ReportElementSettingsVO.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Collections.Generic;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage
{
    public interface ICustomElementHandler : ISingletonInScopeDependency
    {
        bool TryLoadElement(string e, TransactionId transactionId, ReportPageId pageId, double x, double y, bool addToFlow = false);
        bool SaveElement(IEnumerable<ReportElementId> elements);
        Element TryGetElement(string elementId);
        ReportElementSettingsVO MigrateSubElementSettings(Element e);
        ReportElementSettingsVO MigrateCustomElementSettings(string elementId);
    }
}
