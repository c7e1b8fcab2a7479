/*
 * A singleton lookup of patient read models by id, plus a query for the most relevant patient id.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.DataModel.Interface.Patient
{
    public interface IPatientRepository : IGlobalSingletonDependency
    {
        IPatientReadModel Get(PatientId id);
        PatientId GetMostRelevant();
    }
}
