/*
 * Pairs serializable action metadata with two raw byte arrays, public and private, which are kept
 * as given without copying or validation.
 */
using System;

namespace BriteMex.Kernel.RemoteKernel
{
    [Serializable]
    public class RemoteBinAction
    {
        public RemoteBinAction(RemoteActionData actionData, Byte[] publicData, Byte[] privateData)
        {
            ActionData = actionData;
            PublicData = publicData;
            PrivateData = privateData;
        }

        public RemoteActionData ActionData { get; set; }
        
        public Byte[] PrivateData { get; set; }

        public Byte[] PublicData { get; set; }
    }
}
