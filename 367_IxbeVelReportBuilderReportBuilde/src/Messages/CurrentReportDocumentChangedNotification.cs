using System;

namespace IxbeVel.ReportBuilder.ReportBuilder.Messages
{
    /// <summary>
    /// Sent when another report document becomes the current one.
    /// </summary>
    public class CurrentReportDocumentChangedNotification
    {
        public Guid CurrentReportDocumentId { get; private set; }

        public CurrentReportDocumentChangedNotification(Guid currentReportDocumentId)
        {
            CurrentReportDocumentId = currentReportDocumentId;
        }
    }
}
