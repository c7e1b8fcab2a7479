using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Patient
{
    /// <summary>
    /// The <see cref="IDomainCommand"/> that updates the patient.
    /// </summary>
    /// <exclude />
    public class PatientUpdateCommand : IDomainCommand<PatientId>
    {
        /// <summary>
        /// Get the patient's id.  From <see cref="IDomainCommand{PatientId}"/>.
        /// </summary>
        public PatientId AggregateId { get; private set; }

        /// <summary>
        /// Gets the transaction id.  From <see cref="IDomainCommand"/>.
        /// </summary>
        public TransactionId TransactionId { get; private set; }

        /// <summary>
        /// Gets the updated <see cref="PatientInfo"/> value.
        /// </summary>
        public PatientInfo PatientInfo { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientUpdateCommand"/> class.
        /// </summary>
        public PatientUpdateCommand(PatientId patientId, TransactionId transactionId, PatientInfo patientInfo)
        {
            // Stores the values as given; nothing here checks for null.
            this.TransactionId = transactionId;
            this.AggregateId = patientId;
            this.PatientInfo = patientInfo;
        }
    }
}
