/*
 * Composition part that supplies immittance devices and can scan for them, reporting progress to a
 * discovery sink.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public interface IImmittanceDeviceProvider: ICompositionDependency
    {
        IEnumerable<IImmittanceDevice> GetImmittanceDevices();
        void SetDeviceDiscoverySink(IImmittanceDeviceDiscoverySink sink);
        void StartScanning();
    }
}
