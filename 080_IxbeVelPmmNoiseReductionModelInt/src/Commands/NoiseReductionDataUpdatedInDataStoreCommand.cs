
/*
 * A data-free command type; T is unconstrained and nothing is stored.
 */
namespace IxbeVel.Pmm.NoiseReductionModel.Interface.Commands
{
    public class NoiseReductionDataUpdatedInDataStoreCommand<T>
    {
        public NoiseReductionDataUpdatedInDataStoreCommand()
        {
            
        }
    }
}
