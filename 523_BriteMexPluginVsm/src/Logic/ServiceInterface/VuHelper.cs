/*
 * Passes each VU data update on to the relay, when one was given, and then raises DataReady
 * flagged with VuData only, so listeners hear of the update even without a relay.
 */
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
    internal class VuHelper : ISetVuData
    {
        private ISetVuData relayInterface;

        public event BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyEventHandler DataReady;

        internal VuHelper(ISetVuData relayInterface)
        {
            this.relayInterface = relayInterface;
        }

        public void UpdateVuData(VuData vuData)
        {
            if (relayInterface != null)
            {
                relayInterface.UpdateVuData(vuData);
            }
            if (DataReady != null)
            {
                // Only VuData is flagged here, unlike the FFT path, which flags several data
                // kinds.
                Shared.Vsm.Data.DeviceHandling.DataReadySet set = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadySet.VuData;
                DataReady(this, new BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DataReadyEventArgs(set));
            }
        }
    }
}
