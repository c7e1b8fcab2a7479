using System;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.ApplicationInformationModel
{
    /// <summary>
    /// Read model for the ReportBuilder.  This model is used to converty the event store messages
    /// into a useful format for querying and displaying the object state to the view.
    /// </summary>
    public class ApplicationInformationReadModel :
          IQueryModel<ApplicationInformationId>
        , IQueryModel<IReportBuilderEvent<ApplicationInformationId>>
        , IQueryModel<ApplicationInformationUpdatedEvent>
        , IQueryModel<IEvent<ApplicationInformationId>>
        , IApplicationInformation
    {
        public ApplicationInformationId Id { get; private set; }
        public string Version { get; private set; }

        public ApplicationInformationReadModel(ApplicationInformationId id)
        {
            Id = id;
        }

        /// <summary>
        /// These handlers are empty, so only ApplicationInformationUpdatedEvent changes this model.
        /// </summary>
        public void Process(ApplicationInformationId ev)
        {
        }

        /// <summary>
        /// Reset does nothing, so Version keeps its value.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// A null event is ignored, and Version keeps its old value until a non-null event arrives.
        /// </summary>
        public void Process(ApplicationInformationUpdatedEvent ev)
        {
            if (ev != null)
                Version = ev.Version;
        }

        public void Process(IReportBuilderEvent<ApplicationInformationId> ev)
        {
        }

        public void Process(IEvent<ApplicationInformationId> ev)
        {
        }
    }
}
