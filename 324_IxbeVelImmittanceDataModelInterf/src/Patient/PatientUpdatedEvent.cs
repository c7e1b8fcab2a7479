using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Patient
{
    /// <exclude />
    public class PatientUpdatedEvent : EventBase<PatientId>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatientUpdatedEvent"/> class.
        /// </summary>
        public PatientUpdatedEvent(PatientId id, PatientInfo patientInfo)
            : base(id)
        {
            // Stores the patient info as given; nothing here checks for null.
            this.PatientInfo = patientInfo;
        }

        /// <summary>
        /// Gets the current <see cref="PatientInfo"/> for the patient.
        /// </summary>
        public PatientInfo PatientInfo { get; private set; }
    }
}
