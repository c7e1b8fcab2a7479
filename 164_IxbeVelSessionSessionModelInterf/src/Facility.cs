/*
 * Immutable, serializable facility-side identifiers for a client: an account number and a medical
 * record number. Both are kept as strings, so leading zeros or letters are preserved.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public class Facility
    {
        [DataMember]
        public string AccountNumber { get; private set; }

        [DataMember]
        public string MedicalRecordNumber { get; private set; }

        public Facility(string accountNumber, string medicalRecordNumber)
        {
            MedicalRecordNumber = medicalRecordNumber;
            AccountNumber = accountNumber;
        }
    }
}
