/*
 * Holds the report document that is currently loaded and announces each replacement over the GUI
 * messenger. Every notification carries this instance's Id.
 */
using System;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{

    /// <summary>
    /// An access point for a report document that can be loaded
    /// </summary>
    [RegisterType(typeof (ICurrentReportDocument))]
    public class CurrentReportDocument : ICurrentReportDocument
    {
        public Guid Id { get; private set; }

        private readonly IGUIMessenger _messenger;

        private IReportDocumentModel _reportDocument;

        

        public IReportDocumentModel ReportDocument { get { return _reportDocument; } }

        public CurrentReportDocument(IGUIMessenger messenger)
        {
            _messenger = messenger;
            // The Id is assigned once, here, and goes out unchanged in every change notification
            // this instance sends.
            Id = Guid.NewGuid();
        }

        public void SetReportDocument(IReportDocumentModel report)
        {
            _reportDocument = report;
            // The field is assigned before the notification is sent, so a listener reading
            // ReportDocument sees the new report. Passing the same report again still sends a
            // notification.
            _messenger.Send(new CurrentReportDocumentChangedNotification(Id));
        }
    }
}
