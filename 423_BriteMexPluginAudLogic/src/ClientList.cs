using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The list of clients prepared for testing on a portable audiometer. The list is kept in the
    /// file at DefaultPath (the global client list path); a client counts as tested when the
    /// audiometer reports unsaved data for its id.
    /// </summary>
    internal class ClientList : IClientList
    {
        private readonly IAudioDevice _audiometer;

        public ClientList(IAudioDevice audiometer)
        {
            _audiometer = audiometer;
        }

        public string DefaultPath { get; set; }

        public event ProgressChangedEventHandler Progress;

        public ICollection<ClientTested> LoadClients()
        {
            var result = new List<ClientTested>();
            if (string.IsNullOrEmpty(DefaultPath) || !File.Exists(DefaultPath))
                return result;

            List<Client> clients;
            using (var stream = File.OpenRead(DefaultPath))
            {
                clients = (List<Client>)new XmlSerializer(typeof(List<Client>)).Deserialize(stream);
            }

            ICollection<string> testedIds = _audiometer != null && _audiometer.Connected
                ? _audiometer.GetTestedClientIds()
                : new List<string>();
            foreach (var client in clients)
                result.Add(new ClientTested(client, testedIds.Contains(client.Id)));
            return result;
        }

        public void SaveClients(ICollection<ClientTested> clientsTested, bool transferToDevice)
        {
            if (clientsTested == null)
                throw new ArgumentNullException("clientsTested");
            if (string.IsNullOrEmpty(DefaultPath))
                throw new InvalidOperationException("No client list path is set.");

            string folder = Path.GetDirectoryName(DefaultPath);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            using (var stream = File.Create(DefaultPath))
            {
                new XmlSerializer(typeof(List<Client>)).Serialize(stream, clientsTested.Select(c => c.Client).ToList());
            }

            if (!transferToDevice)
                return;

            _audiometer.ClearClientList();
            int done = 0;
            foreach (var client in clientsTested)
            {
                _audiometer.AddClient(client);
                done++;
                OnProgress(done * 100 / clientsTested.Count, client.Client.Id);
            }
            OnProgress(100, null);
        }

        /// <summary>
        /// The audiometer interface gives no access to measurements stored on the device, so none
        /// can be fetched: the transfer fails with a message the wizard shows.
        /// </summary>
        public void StoreMeasurements(string path, DateTime measurementDate, string userId)
        {
            throw new NotSupportedException("The connected audiometer gives no access to measurements stored on it.");
        }

        private void OnProgress(int percentage, object state)
        {
            var handler = Progress;
            if (handler != null)
                handler(this, new ProgressChangedEventArgs(percentage, state));
        }
    }
}
