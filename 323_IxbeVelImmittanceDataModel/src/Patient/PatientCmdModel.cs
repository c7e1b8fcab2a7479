/*
 * Turns patient update commands into patient-updated events and pushes them onto an event stream,
 * but only when the command's id matches this model's patient. The constructor creates a read
 * model for the given id and registers it with the stream before any command is processed.
 * Commands of any other kind are not handled.
 */
using IxbeVel.Immittance.DataModel.Interface.Patient;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Patient
{
    public class PatientCmdModel : ICommandModel<PatientId, IDomainCommand<PatientId>>, ICommandModel <PatientId, PatientUpdateCommand>
    {
        private readonly IEventStream<PatientId> _eventStream;
        private readonly PatientReadModel _patientReadModel;
        public PatientCmdModel(PatientId id, IEventStream<PatientId> eventStream, int dataSignificance)
        {
            _eventStream = eventStream;
            _patientReadModel = new PatientReadModel(id);
            _eventStream.RegisterQueryModel(_patientReadModel);
        }

        public IPatientReadModel DefaultReadModel
        {
            get { return _patientReadModel; }
        }

        public void Process(PatientUpdateCommand cmd)
        {
            // A command for a different patient id is dropped silently, with no event pushed and
            // no error.
            if (!HandleCmd(cmd.AggregateId)) return;
            var @event = new PatientUpdatedEvent(cmd.AggregateId, cmd.PatientInfo); 
            // The command's transaction id goes with the event, so the push is tied to the
            // transaction that caused it.
            _eventStream.Push(cmd.TransactionId, @event);
        }

        public void Process(IDomainCommand<PatientId> cmd)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Compares with ==, so the match depends on how PatientId defines that operator.
        /// </summary>
        private bool HandleCmd(PatientId toneId)
        {
            return _patientReadModel.Id == toneId;
        }
    }
}
