/*
 * Marked as a global singleton dependency, it exposes only the current patient's id and read
 * model, with no create or edit operations.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.Patient;

namespace IxbeVel.Immittance.DataController.Interface.Patient
{
    public interface IPatientController : IGlobalSingletonDependency
    {
        PatientId GetCurrentModelId();
        IPatientReadModel GetCurrentModel();
    }
}
