using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Rebus.Config;
using Rebus.Messages;
using Rebus.Serialization;
using Rebus.Transport.FileSystem;

namespace ValdaVan.Modules.Common.RemoteCall.Interface
{
    /// <summary>
    /// How remote calls travel between the processes of the machine: Rebus's file-system
    /// transport, one folder per queue under QueueDirectory, the messages written by the
    /// NetDataContractSerializer so that the call arguments keep their types.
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

        private class RemoteCallSerializer : ISerializer
        {
            public Task<TransportMessage> Serialize(Message message)
            {
                var headers = new Dictionary<string, string>(message.Headers);
                headers[Headers.Type] = message.Body.GetType().AssemblyQualifiedName;
                using (var stream = new MemoryStream())
                {
                    new NetDataContractSerializer().WriteObject(stream, message.Body);
                    return Task.FromResult(new TransportMessage(headers, stream.ToArray()));
                }
            }

            public Task<Message> Deserialize(TransportMessage transportMessage)
            {
                using (var stream = new MemoryStream(transportMessage.Body))
                {
                    var body = new NetDataContractSerializer().ReadObject(stream);
                    return Task.FromResult(new Message(new Dictionary<string, string>(transportMessage.Headers), body));
                }
            }
        }
    }
}
