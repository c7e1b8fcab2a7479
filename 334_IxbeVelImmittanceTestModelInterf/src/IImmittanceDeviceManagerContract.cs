/*
 * Abstract internal classes that implement the device manager, device provider and device sink
 * interfaces with empty bodies: void members do nothing, and queries return null or false. They
 * also mark the manager as a global singleton dependency and the provider as a composition
 * dependency for the DI framework.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    internal abstract class IImmittanceDeviceManagerContract : IImmittanceDeviceManager, IGlobalSingletonDependency
    {
        void IImmittanceDeviceManager.SetDeviceDiscoverySink(IImmittanceDeviceDiscoverySink sink)
        {
        }

        /// <summary>
        /// This public StartScanning sits beside an explicit implementation of the same interface
        /// method. Calls made through IImmittanceDeviceManager reach the explicit one, and both are
        /// empty.
        /// </summary>
        public void StartScanning()
        {
        }

        void IImmittanceDeviceManager.StartScanning()
        {
        }

        public IImmittanceDevice CurrentDevice
        {
            get
            {
                return null;
            }
            set { }
        }

        public System.Collections.Generic.IEnumerable<IImmittanceDevice> ImmittanceDevices
        {
            get
            {
                return null;
            }
        }
    }

    internal abstract class IImmittanceDeviceProviderContract : IImmittanceDeviceProvider,  ICompositionDependency
    {
        System.Collections.Generic.IEnumerable<IImmittanceDevice> IImmittanceDeviceProvider.GetImmittanceDevices()
        {
            return null;
        }

        public void SetDeviceDiscoverySink(IImmittanceDeviceDiscoverySink sink)
        {
        }

        public void StartScanning()
        {
        }
    }

    internal abstract class ImmittanceDeviceSinkContract : IImmittanceDeviceSink
    {
        void IImmittanceDeviceSink.SetImmittanceDevice(IImmittanceDevice device)
        {
        }

        /// <summary>
        /// Returns false whatever device was passed to SetImmittanceDevice.
        /// </summary>
        public bool HoldsImmittanceDevice()
        {
            return false;
        }
    }
}
