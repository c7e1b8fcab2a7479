/*
 * Declares copying report elements by id to the clipboard and pasting them onto a page within a
 * transaction. GetElementsToPasteFromClipboard yields a ModelPayload through an out parameter,
 * which PasteFromClipboard can then take; both report success as a bool.
 */
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    public interface ICopyPasteHandler : IDependency
    {
        void CopyToClipboard(IEnumerable<ReportElementId> elementsToCopy);
        bool GetElementsToPasteFromClipboard(ReportPageId toPageId, TransactionId transactionId, out ModelPayload elementDescriptors);
        bool PasteFromClipboard(ReportPageId toPageId, TransactionId transactionId, ModelPayload elementDescriptors);
    }
}
