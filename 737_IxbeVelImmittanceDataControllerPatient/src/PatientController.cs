using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Patient;
using IxbeVel.Immittance.DataModel.Interface.Patient;

namespace IxbeVel.Immittance.DataController.Patient
{
    /// <summary>
    /// The single IPatientController: the current patient is the patient repository's most
    /// relevant one, so every consumer sees the same patient; none while no patient is stored.
    /// </summary>
    [RegisterType(typeof(IPatientController))]
    public class PatientController : IPatientController
    {
        private readonly IPatientRepository _patientRepository;

        public PatientController(IPatientRepository patientRepository)
        {
            _patientRepository = patientRepository;
        }

        public PatientId GetCurrentModelId()
        {
            return _patientRepository.GetMostRelevant();
        }

        public IPatientReadModel GetCurrentModel()
        {
            var id = GetCurrentModelId();
            return id == null ? null : _patientRepository.Get(id);
        }
    }
}
