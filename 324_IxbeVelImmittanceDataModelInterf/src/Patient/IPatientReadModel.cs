/*
 * A read-side view that exposes the PatientInfo for one patient.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Patient
{
    public interface IPatientReadModel
    {
        PatientInfo Patient { get; }
    }
}
