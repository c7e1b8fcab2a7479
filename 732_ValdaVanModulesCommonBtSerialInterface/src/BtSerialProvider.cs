using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.BtSerial.Interface
{
    /// <summary>
    /// The Bluetooth serial providers the container holds (each IBtSerial registered, e.g. the
    /// plug-in's OTOair adapter), handed to the OtoFlex device provider as one list.
    /// </summary>
    [RegisterType(typeof(IBtSerialProvider))]
    public class BtSerialProvider : IBtSerialProvider
    {
        public BtSerialProvider(IBtSerial[] btSerials)
        {
            BtSerials = btSerials;
        }

        public IEnumerable<IBtSerial> BtSerials { get; private set; }
    }
}
