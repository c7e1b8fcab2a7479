/*
 * Immutable record that pairs a model id with a queue name, an interface Type and a method name
 * held as a string. Nothing checks that the method exists on that interface, and TModelId has no
 * constraint.
 */
using System;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    public class RemoteStreamReceiver<TModelId> 
    {
        /// <summary>
        /// The parameter carries @ because interface is a C# keyword.
        /// </summary>
        public RemoteStreamReceiver(TModelId modelId, string remoteQueue, Type @interface, string method)
        {
            ModelId = modelId;
            RemoteQueue = remoteQueue;
            Interface = @interface;
            Method = method;
        }

        public TModelId ModelId { get; private set; }
        public string RemoteQueue { get; private set; }
        public Type Interface { get; private set; }
        public string Method{ get; private set; }
    }
}
