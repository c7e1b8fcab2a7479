/*
 * Declares the patient info update contract and a global singleton host through which one
 * implementation is registered.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Immittance2.Interface
{
    public interface IPatientStorageAdapter 
    {
        void UpdatePatientInfo(Actors actors);
    }

    public interface IPatientStorageAdapterHost : IGlobalSingletonDependency
    {
		void Register(IPatientStorageAdapter patientStorageAdapter);
    }
}
