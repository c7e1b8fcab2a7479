using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.DorreFen.Interface;
using IxbeVel.Pmm.SpeechMappingModel.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;

namespace IxbeVel.Pmm.ActionDeserializer
{
    /// <summary>
    /// The other-measurement actions of the left ear, where the speech mapping occlusions are stored.
    /// </summary>
    [RegisterType(typeof(ISolnotiaSpeechMappingActionSupplier<SpeechMappingLId>))]
    public class SolnotiaSpeechMappingLActionSupplier : SolnotiaPmmActionSupplier<SpeechMappingLId>, ISolnotiaSpeechMappingActionSupplier<SpeechMappingLId>
    {
        public SolnotiaSpeechMappingLActionSupplier(ISolnotiaActionSupplier actionSupplier)
            : base(actionSupplier, DataType.OtherMeasurement_L)
        {
        }
    }

    /// <summary>
    /// The other-measurement actions of the right ear, where the speech mapping occlusions are stored.
    /// </summary>
    [RegisterType(typeof(ISolnotiaSpeechMappingActionSupplier<SpeechMappingRId>))]
    public class SolnotiaSpeechMappingRActionSupplier : SolnotiaPmmActionSupplier<SpeechMappingRId>, ISolnotiaSpeechMappingActionSupplier<SpeechMappingRId>
    {
        public SolnotiaSpeechMappingRActionSupplier(ISolnotiaActionSupplier actionSupplier)
            : base(actionSupplier, DataType.OtherMeasurement_R)
        {
        }
    }
}
