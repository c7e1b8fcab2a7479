/*
 * Implements ICurrentReportDocument explicitly without storing anything. The getters return
 * default values, and SetReportDocument neither keeps its argument nor sends a change
 * notification.
 */
using System;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Contract ensuring side-effect free <see cref="ICurrentReportDocument"/>
    /// </summary>
    internal abstract class ICurrentReportDocumentContract : ICurrentReportDocument
    {
        #region ICurrentReportDocument members

        Guid ICurrentReportDocument.Id
        {
            get { return default(Guid); }
        }

        IReportDocumentModel ICurrentReportDocument.ReportDocument
        {
            get { return null; }
        }

        /// <summary>
        /// The report is discarded, so ReportDocument still returns null after this call.
        /// </summary>
        void ICurrentReportDocument.SetReportDocument(IReportDocumentModel report)
        {
        }

        #endregion
    }
}
