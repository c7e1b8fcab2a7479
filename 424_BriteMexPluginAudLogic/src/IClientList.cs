/*
 * Contract for loading and saving ClientTested collections and storing measurements for a path,
 * date and user id, with progress reported through an event.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Logic
{
    public interface IClientList
    {
        ICollection<ClientTested> LoadClients();
        void SaveClients(ICollection<ClientTested> clientsTested, bool transferToDevice);
        void StoreMeasurements(string path, System.DateTime measurementDate, string userId);

        string DefaultPath { get; }

        event ProgressChangedEventHandler Progress;
    }
}
