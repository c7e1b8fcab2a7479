/*
 * Lets a single patient storage adapter be plugged in later, while UpdatePatientInfo calls made
 * through this host are forwarded to it once it is registered.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Immittance2.Interface;

namespace BriteMex.Plugin.Immittance2.DataStorage
{
    [RegisterType(typeof(IPatientStorageAdapterHost))]
    public class PatientStorageAdapterHost : IPatientStorageAdapterHost, IPatientStorageAdapter
    {
        private IPatientStorageAdapter _patientStorageAdapter;

        void IPatientStorageAdapterHost.Register(IPatientStorageAdapter patientStorageAdapter)
        {
            // Registering null leaves the slot empty, so a later Register still succeeds; a second
            // non-null registration throws.
            if (_patientStorageAdapter != null)
                throw new InvalidOperationException("patientStorageAdapter already registered. It can only be registered once");
            
            _patientStorageAdapter = patientStorageAdapter;
        }

        void IPatientStorageAdapter.UpdatePatientInfo(Actors actors)
        {
            // Before any registration the update is dropped without error.
            if (_patientStorageAdapter != null)
                _patientStorageAdapter.UpdatePatientInfo(actors);
        }
    }
    
}
