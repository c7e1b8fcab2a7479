using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// A client on the device's client list and whether the client has been tested.
    /// </summary>
    public class ClientTested {
        public ClientTested(Client client, bool tested) {
            Client = client;
            Tested = tested;
        }

        public Client Client { get; private set; }
        public bool Tested { get; private set; }
    }
}
