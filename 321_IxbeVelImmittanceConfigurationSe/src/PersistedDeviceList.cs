/*
 * Typed device list built on CollectionBase, whose List does the storage; Remove matches by
 * Equals, which for this sealed class without an override is reference identity.
 */
using System.Collections;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public class PersistedDeviceList : CollectionBase
    {
        public void Add(PersistedDeviceInfo device)
        {
            List.Add(device);
        }

        public void Remove(PersistedDeviceInfo device)
        {
            List.Remove(device);
        }

        public PersistedDeviceInfo this[int index]
        {
            get { return (PersistedDeviceInfo) List[index]; }
            set { List[index] = value; }
        }
    }
}
