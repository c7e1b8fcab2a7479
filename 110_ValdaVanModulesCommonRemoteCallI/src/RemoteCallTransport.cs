using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Rebus.Config;
using Rebus.Messages;
using Rebus.Serialization;
using Rebus.Transport.FileSystem;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    /// <summary>
    /// How remote calls travel between the processes of the machine: Rebus's file-system
    /// transport, one folder per queue under QueueDirectory, the messages written as JSON with
    /// their types named.
    /// </summary>
    public static class RemoteCallTransport
    {
        public static string QueueDirectory => Path.Combine(Path.GetTempPath(), "RemoteCallQueues");

        /// <summary>Drops the messages left in the queue by an earlier run.</summary>
        public static void PurgeQueue(string queue)
        {
            var queueDirectory = new DirectoryInfo(Path.Combine(QueueDirectory, queue));
            if (queueDirectory.Exists)
            {
                foreach (var file in queueDirectory.GetFiles())
                {
                    file.Delete();
                }
            }
        }

        public static RebusConfigurer UseQueue(this RebusConfigurer configurer, string queue)
        {
            return configurer
                .Transport(t => t.UseFileSystem(QueueDirectory, queue))
                .Serialization(s => s.Register(c => new RemoteCallSerializer()));
        }

        /// <summary>
        /// JSON with the .NET type names written in, as Rebus's own JSON serializer wrote the
        /// messages that the remote-call types (DataContract members, the int and Type wrappers)
        /// were made for.
        /// </summary>
        private class RemoteCallSerializer : ISerializer
        {
            private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };

            public Task<TransportMessage> Serialize(Message message)
            {
                var headers = new Dictionary<string, string>(message.Headers);
                headers[Headers.Type] = message.Body.GetType().AssemblyQualifiedName;
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message.Body, Settings));
                return Task.FromResult(new TransportMessage(headers, body));
            }

            public Task<Message> Deserialize(TransportMessage transportMessage)
            {
                var body = JsonConvert.DeserializeObject(Encoding.UTF8.GetString(transportMessage.Body), Settings);
                return Task.FromResult(new Message(new Dictionary<string, string>(transportMessage.Headers), body));
            }
        }
    }
}
