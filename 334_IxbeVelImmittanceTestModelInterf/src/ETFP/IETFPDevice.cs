/*
 * ETFP capability of an immittance device: start with settings, stop the pump, and deliver results
 * to the sink set by SetETFPDataSink.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface.ETFP
{
    public interface IETFPDevice : IImmittanceDevice
    {
        void StartMeasurement(IETFPDeviceSettings etfpDeviceSettings);
        void SetETFPDataSink(IETFPDataSink sink);
        void StopPump();
    }
}
