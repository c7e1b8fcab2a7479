/*
 * Command for the measurement handler, typed by MeasurementHandlerId, that carries no data of its
 * own.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class RetrieveDataCommand : UniqueIdCommandBase<MeasurementHandlerId>
    {
        public RetrieveDataCommand()
        {
        }
    }
}
