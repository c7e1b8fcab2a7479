/*
 * A typed list of DeviceOptions built on CollectionBase, where Add, Remove and the indexer cast to
 * and from the untyped inner List.
 */
using System.Collections.Generic;
using System.Collections;

using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class DeviceList : CollectionBase
    {
        public DeviceList()
        {
        }

        public void Add(DeviceOptions device)
        {
            List.Add(device);
        }

        public void Remove(DeviceOptions device)
        {
            List.Remove(device);
        }

        public DeviceOptions this[int index]
        {
            get { return ((DeviceOptions)List[index]); }
            set { List[index] = value; }
        }
    }
}
