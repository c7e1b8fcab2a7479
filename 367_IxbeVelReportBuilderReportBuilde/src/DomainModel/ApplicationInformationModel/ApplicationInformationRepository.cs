using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Events;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.ApplicationInfo.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.ApplicationInformationModel
{
    /// <summary>
    /// The application's information (its version, which saved templates record and the About box
    /// shows): the read model of the one application information aggregate, whose stream starts
    /// with the installed version.
    /// </summary>
    [RegisterType(typeof(IApplicationInformationRepository))]
    public class ApplicationInformationRepository : IApplicationInformationRepository
    {
        private readonly IEventStream<ApplicationInformationId> _eventStream;
        private readonly ApplicationInformationReadModel _readModel;

        public ApplicationInformationRepository(IEventStream<ApplicationInformationId> eventStream, IReleaseInfo releaseInfo)
        {
            var id = ApplicationInformationId.UniqueId;
            _eventStream = eventStream;
            _eventStream.Initialize(id, new IEvent<ApplicationInformationId>[] { new ApplicationInformationUpdatedEvent(id, releaseInfo.ApplicationVersion.ToString()) },
                new ApplicationInformationResetEvent(id));
            _readModel = new ApplicationInformationReadModel(id);
            _eventStream.RegisterQueryModel(_readModel);
        }

        public IApplicationInformation GetApplicationInformation(ApplicationInformationId id)
        {
            return _readModel;
        }
    }
}
