/*
 * Holds the latest patient info for one fixed patient id. Each patient-updated event replaces that
 * info as a whole, and Reset puts back an info built from five nulls.
 */
using IxbeVel.Immittance.DataModel.Interface.Patient;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Patient
{
    public class PatientReadModel : IPatientReadModel, IQueryModel<IEvent<PatientId>>, IQueryModel<PatientUpdatedEvent>
    {
        private readonly PatientId _id;
        public PatientReadModel(PatientId id)
        {
            _id = id;
        }

        public PatientId Id { get { return _id; } }

        /// <summary>
        /// Null until the first update event or Reset; afterwards only those two paths change it.
        /// </summary>
        public PatientInfo Patient { get; private set; }

        public void Process(IEvent<PatientId> ev)
        {
            throw new System.NotImplementedException();
        }

        public void Process(PatientUpdatedEvent ev)
        {
            // The whole info object is replaced; fields missing from the event are not merged from
            // the previous value.
            Patient = ev.PatientInfo;
        }

        public void Reset()
        {
            Patient = new PatientInfo(null, null, null, null, null);
        }
    }
}
